// Stand-in for the maker's control library (Solribex.Apresentacao.Avalonia): toggle button that opens/closes its content.
namespace Solribex.Apresentacao.Avalonia.Buttons;

public class ButtonContentExpander : ContentControl
{
    public static readonly StyledProperty<bool> IsExpandedProperty = Aux.Prop<ButtonContentExpander, bool>(nameof(IsExpanded), duasVias: true);
    public static readonly StyledProperty<Geometry?> CbCheckedIconProperty = Aux.Prop<ButtonContentExpander, Geometry?>(nameof(CbCheckedIcon));
    public static readonly StyledProperty<Geometry?> CbUncheckedIconProperty = Aux.Prop<ButtonContentExpander, Geometry?>(nameof(CbUncheckedIcon));

    StackPanel raiz = new();
    Button botao;
    PathIcon icone = new() { Width = 40, Height = 40 };
    PortaConteudo apresentador = new();
    Border caixa;
    ExpandDirection direcao = ExpandDirection.Right;

    public ButtonContentExpander()
    {
        botao = new Button
        {
            Name = "BotaoExpandir", Content = icone, MinWidth = 64, MinHeight = 64, Padding = new Thickness(16),
            HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch
        }.Centro();
        botao.Click += (_, _) => SetCurrentValue(IsExpandedProperty, !IsExpanded);
        caixa = new Border { Name = "CaixaConteudo", ClipToBounds = true, Child = apresentador, IsVisible = false };
        Template = null; LogicalChildren.Add(raiz); VisualChildren.Add(raiz);
        ExpandDirection = direcao;
    }

    public event EventHandler? Expanded;

    public bool IsExpanded { get => GetValue(IsExpandedProperty); set => SetValue(IsExpandedProperty, value); }
    public Geometry? CbCheckedIcon { get => GetValue(CbCheckedIconProperty); set => SetValue(CbCheckedIconProperty, value); }
    public Geometry? CbUncheckedIcon { get => GetValue(CbUncheckedIconProperty); set => SetValue(CbUncheckedIconProperty, value); }
    public double OpenLength { get; set; } = double.NaN;
    public IBrush? CbCheckedIconForeground { get; set; }
    public IBrush? CbUncheckedIconForeground { get; set; }
    public IBrush? CbBackgroundChecked { get; set; }
    public IBrush? CbBackgroundUnchecked { get; set; }

    public ExpandDirection ExpandDirection
    {
        get => direcao;
        set
        {
            direcao = value;
            raiz.Children.Clear();
            raiz.Orientation = Horizontal ? Orientation.Horizontal : Orientation.Vertical;
            raiz.Children.AddRange(value is ExpandDirection.Right or ExpandDirection.Down ? new Control[] { botao, caixa } : new Control[] { caixa, botao });
            AtualizarAspecto();
        }
    }

    bool Horizontal => direcao is ExpandDirection.Left or ExpandDirection.Right;

    protected override void OnInitialized() { base.OnInitialized(); AtualizarAspecto(); }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);
        if (e.Property == ContentProperty) apresentador.Mostrar(Content);
        else if (e.Property.OwnerType == typeof(ButtonContentExpander))
        {
            AtualizarAspecto();
            if (e.Property == IsExpandedProperty && IsExpanded) Expanded?.Invoke(this, EventArgs.Empty);
        }
    }

    void AtualizarAspecto()
    {
        var aberto = IsExpanded;
        caixa.IsVisible = aberto;
        caixa.ClearValue(Horizontal ? HeightProperty : WidthProperty);
        caixa.SetValue(Horizontal ? WidthProperty : HeightProperty, OpenLength);
        icone.Data = aberto ? CbCheckedIcon ?? CbUncheckedIcon : CbUncheckedIcon ?? CbCheckedIcon;
        icone.Por(ForegroundProperty, aberto ? CbCheckedIconForeground : CbUncheckedIconForeground);
        var fundo = aberto ? CbBackgroundChecked : CbBackgroundUnchecked;
        botao.Por(BackgroundProperty, fundo);
        botao.Recurso("ButtonBackgroundPointerOver", fundo);
    }
}
