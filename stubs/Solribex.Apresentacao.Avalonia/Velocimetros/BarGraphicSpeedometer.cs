// Stand-in for the maker's control library (Solribex.Apresentacao.Avalonia): speed as text plus a bar filled Speed/MaxSpeed.
namespace Solribex.Apresentacao.Avalonia.Velocimetros;

public class BarGraphicSpeedometer : TemplatedControl
{
    const double LarguraBarra = 200;

    public static readonly StyledProperty<double> SpeedProperty = Aux.Prop<BarGraphicSpeedometer, double>(nameof(Speed));
    public static readonly StyledProperty<double> MaxSpeedProperty = Aux.Prop<BarGraphicSpeedometer, double>(nameof(MaxSpeed), 40);

    TextBlock textoVelocidade = new()
    {
        Name = "TextoVelocidade", FontSize = 56, FontWeight = FontWeight.Bold, Foreground = Brushes.White, HorizontalAlignment = HorizontalAlignment.Center
    };
    Border preenchimento = new()
    {
        Name = "BarraVelocidade", Background = Aux.Cor("#FF43B6DB"), CornerRadius = new CornerRadius(7), HorizontalAlignment = HorizontalAlignment.Left, Width = 0
    };

    public BarGraphicSpeedometer()
    {
        var barra = new Panel
        {
            Width = LarguraBarra, Height = 14,
            Children = { new Border { Background = Aux.Cor("#FF303030"), CornerRadius = new CornerRadius(7) }, preenchimento }
        };
        var raiz = new StackPanel { Spacing = 6, Children = { textoVelocidade, barra } };
        Template = null; LogicalChildren.Add(raiz); VisualChildren.Add(raiz);
        Atualizar();
    }

    public double Speed { get => GetValue(SpeedProperty); set => SetValue(SpeedProperty, value); }
    public double MaxSpeed { get => GetValue(MaxSpeedProperty); set => SetValue(MaxSpeedProperty, value); }
    public int VDecimalPlaces { get; set; } = 1;

    protected override void OnInitialized() { base.OnInitialized(); Atualizar(); }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);
        if (e.Property.OwnerType == typeof(BarGraphicSpeedometer)) Atualizar();
    }

    void Atualizar()
    {
        var velocidade = double.IsFinite(Speed) ? Speed : 0;
        textoVelocidade.Text = velocidade.ToString("F" + Math.Clamp(VDecimalPlaces, 0, 10), CultureInfo.CurrentCulture);
        preenchimento.Width = LarguraBarra * (MaxSpeed > 0 ? Math.Clamp(velocidade / MaxSpeed, 0, 1) : 0);
    }
}
