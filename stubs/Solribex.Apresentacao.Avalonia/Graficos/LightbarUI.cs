// Stand-in for the maker's control library (Solribex.Apresentacao.Avalonia): light bar showing the distance off the guide line.
namespace Solribex.Apresentacao.Graficos.Avalonia;

public class LightbarUI : TemplatedControl
{
    const int LedsPorLado = 10;
    static readonly IBrush CorApagado = Aux.Cor("#FF1E1E1E"), CorAcesoSimples = Aux.Cor("#FFFFC107");

    public static readonly StyledProperty<double> DistanceProperty = Aux.Prop<LightbarUI, double>(nameof(Distance));
    public static readonly StyledProperty<double> DistanciaEntrePontosBarraDeLuzProperty = Aux.Prop<LightbarUI, double>(nameof(DistanciaEntrePontosBarraDeLuz), 0.1);

    Border[] ledsEsquerda = new Border[LedsPorLado], ledsDireita = new Border[LedsPorLado];
    TextBlock textoDistancia = new()
    {
        Name = "TextoDistancia", FontSize = 40, FontWeight = FontWeight.Bold, Foreground = Brushes.White, HorizontalAlignment = HorizontalAlignment.Center
    };

    public LightbarUI()
    {
        var fila = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 6, HorizontalAlignment = HorizontalAlignment.Center };
        for (var i = LedsPorLado - 1; i >= 0; i--) fila.Children.Add(ledsEsquerda[i] = CriarLed("LedEsquerdo" + i));
        fila.Children.Add(new Border { Width = 8, Height = 56, CornerRadius = new CornerRadius(4), Background = Aux.Cor("#FF43B6DB") });
        for (var i = 0; i < LedsPorLado; i++) fila.Children.Add(ledsDireita[i] = CriarLed("LedDireito" + i));
        var raiz = new StackPanel
        {
            Spacing = 4, VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center, Children = { fila, textoDistancia }
        };
        Template = null; LogicalChildren.Add(raiz); VisualChildren.Add(raiz);
        Atualizar();
    }

    public double Distance { get => GetValue(DistanceProperty); set => SetValue(DistanceProperty, value); }
    public double DistanciaEntrePontosBarraDeLuz { get => GetValue(DistanciaEntrePontosBarraDeLuzProperty); set => SetValue(DistanciaEntrePontosBarraDeLuzProperty, value); }
    public bool ExponentialArrowColorCalculation { get; set; }
    public double MinimumDistanceInCm { get; set; }
    public int NumberOfDigits { get; set; } = 2;
    public bool UseMeter { get; set; } = true;

    protected override void OnInitialized() { base.OnInitialized(); Atualizar(); }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);
        if (e.Property.OwnerType == typeof(LightbarUI)) Atualizar();
    }

    static Border CriarLed(string nome) => new()
    {
        Name = nome, Width = 24, Height = 40, CornerRadius = new CornerRadius(4), Background = CorApagado, VerticalAlignment = VerticalAlignment.Center
    };

    void Atualizar()
    {
        var distancia = double.IsFinite(Distance) ? Distance : 0;
        var absoluta = Math.Abs(distancia);
        if (absoluta * 100 < MinimumDistanceInCm) absoluta = 0;
        var acesos = absoluta > 0 && DistanciaEntrePontosBarraDeLuz > 0
            ? (int)Math.Min(LedsPorLado, Math.Floor(absoluta / DistanciaEntrePontosBarraDeLuz)) : 0;
        for (var i = 0; i < LedsPorLado; i++)
        {
            var cor = i < acesos ? CorDoLed(i) : CorApagado;
            ledsDireita[i].Background = distancia > 0 ? cor : CorApagado;
            ledsEsquerda[i].Background = distancia < 0 ? cor : CorApagado;
        }
        textoDistancia.Text = (UseMeter ? absoluta : absoluta * 100).ToString("F" + Math.Clamp(NumberOfDigits, 0, 10), CultureInfo.CurrentCulture) + (UseMeter ? " m" : " cm");
    }

    IBrush CorDoLed(int indice)
    {
        if (!ExponentialArrowColorCalculation) return CorAcesoSimples;
        var t = Math.Pow((indice + 1) / (double)LedsPorLado, 2);
        return new SolidColorBrush(Color.FromRgb((byte)(t < 0.5 ? 255 * (t * 2) : 255), (byte)(t < 0.5 ? 255 : 255 * (1 - (t - 0.5) * 2)), 0));
    }
}
