// Stand-in for the maker's control library (Solribex.Apresentacao.Avalonia): top bar with texts and the maker's logo button.
using Avalonia.Controls.Shapes;

namespace Solribex.Apresentacao.Avalonia.Headers;

public class VHeader : TemplatedControl
{
    public static readonly StyledProperty<Geometry?> VButtonIconTwoProperty = Aux.Prop<VHeader, Geometry?>(nameof(VButtonIconTwo));

    Border fundo, parteIcones;
    StackPanel textos;
    TextBlock primeiroTexto = new() { Name = "PrimeiroTexto", VerticalAlignment = VerticalAlignment.Center };
    Button botaoLogo;
    Path logo = new() { Stretch = Stretch.Uniform, IsVisible = false, Height = 40, Fill = Brushes.White };
    FontWeight? pesoTextos;

    public VHeader()
    {
        textos = new StackPanel
        {
            Orientation = Orientation.Horizontal, Spacing = 16, Margin = new Thickness(24, 0, 0, 0),
            HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Center, Children = { primeiroTexto }
        };
        botaoLogo = new Button
        {
            Name = "BotaoLogo", Content = logo, Padding = new Thickness(8, 0), BorderThickness = new Thickness(0),
            HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Center
        };
        parteIcones = new Border { Child = botaoLogo, [Grid.ColumnProperty] = 1 };
        fundo = new Border { Height = 64, Child = new Grid { ColumnDefinitions = new ColumnDefinitions("*,Auto"), Children = { textos, parteIcones } } };
        Template = null; LogicalChildren.Add(fundo); VisualChildren.Add(fundo);
    }

    public Geometry? VButtonIconTwo { get => GetValue(VButtonIconTwoProperty); set => SetValue(VButtonIconTwoProperty, value); }
    public string? VFirstText { get; set; }
    public bool VIsFirstTextVisible { get; set; } = true;
    public bool VIsSecondTextVisible { get; set; } = true;
    public double VTextsFontSize { get; set; } = 28;
    // Sem VTextsFontWeight explícito, os textos herdam o FontWeight do cabeçalho.
    public FontWeight VTextsFontWeight { get => pesoTextos ?? FontWeight.Normal; set => pesoTextos = value; }
    public IBrush? VTextsForeground { get; set; }
    public double VTextsWidth { get => textos.Width; set => textos.Width = value; }
    public IBrush? VHeaderBackground { get => fundo.Background; set => fundo.Background = value; }
    public double VHeaderHeight { get => fundo.Height; set => fundo.Height = value; }
    public double VIconsPartWidth { get => parteIcones.Width; set => parteIcones.Width = value; }
    public IBrush? VButtonIconTwoForeground { get => logo.Fill; set => logo.Fill = value ?? Brushes.White; }
    public IBrush? VButtonNormalBackground { get; set; }
    public IBrush? VButtonPressedBackground { get; set; }
    public double VButtonSolribexHeight { get => logo.Height; set => logo.Height = value; }

    protected override void OnInitialized()
    {
        base.OnInitialized();
        primeiroTexto.Text = VFirstText;
        primeiroTexto.IsVisible = VIsFirstTextVisible && !string.IsNullOrEmpty(VFirstText);
        primeiroTexto.FontSize = VTextsFontSize;
        if (pesoTextos is { } peso) primeiroTexto.FontWeight = peso;
        primeiroTexto.Por(TextBlock.ForegroundProperty, VTextsForeground);
        botaoLogo.Por(BackgroundProperty, VButtonNormalBackground);
        botaoLogo.Recurso("ButtonBackgroundPointerOver", VButtonNormalBackground);
        botaoLogo.Recurso("ButtonBackgroundPressed", VButtonPressedBackground ?? VButtonNormalBackground);
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);
        if (e.Property == VButtonIconTwoProperty) logo.IsVisible = (logo.Data = VButtonIconTwo) is not null;
    }
}
