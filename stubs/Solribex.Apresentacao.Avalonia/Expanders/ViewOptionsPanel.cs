// Stand-in for the maker's control library (Solribex.Apresentacao.Avalonia): map view options (zoom, perspective, navigation mode).
namespace Solribex.Apresentacao.Avalonia.Expanders;

public class ViewOptionsPanel : TemplatedControl
{
    static readonly IBrush FundoBotao = Aux.Cor("#FF5DE4FF"), FundoMarcado = Aux.Cor("#FF007798"), FundoAlternador = Aux.Cor("#B2000000");

    public static readonly RoutedEvent<RoutedEventArgs> MaisZoomEvent = Evento(nameof(MaisZoom)), MenosZoomEvent = Evento(nameof(MenosZoom)),
        PerspectivaEvent = Evento(nameof(Perspectiva)), TouchEvent = Evento(nameof(Touch));
    public static readonly StyledProperty<bool> IsExpandedProperty = Aux.Prop<ViewOptionsPanel, bool>(nameof(IsExpanded), duasVias: true);
    public static readonly StyledProperty<bool> IsNavigationModeCheckedProperty = Aux.Prop<ViewOptionsPanel, bool>(nameof(IsNavigationModeChecked));
    public static readonly StyledProperty<bool> IsPerspectiveModeEnabledProperty = Aux.Prop<ViewOptionsPanel, bool>(nameof(IsPerspectiveModeEnabled), true);

    StackPanel opcoes;
    Button botaoPerspectiva, botaoTouch;
    TextBlock textoTouch = new() { Text = "Touch", FontSize = 16, FontWeight = FontWeight.Bold };

    public ViewOptionsPanel()
    {
        botaoPerspectiva = CriarBotao("BotaoPerspectiva", new TextBlock { Text = "3D", FontSize = 26, FontWeight = FontWeight.Bold }, PerspectivaEvent);
        botaoTouch = CriarBotao("BotaoTouch", textoTouch, TouchEvent);
        opcoes = new StackPanel
        {
            Name = "PainelOpcoes", Spacing = 8, IsVisible = false,
            Children =
            {
                CriarBotao("BotaoMaisZoom", new PathIcon { Data = Geometrias.Mais, Width = 28, Height = 28 }, MaisZoomEvent),
                CriarBotao("BotaoMenosZoom", new PathIcon { Data = Geometrias.Menos, Width = 28, Height = 28 }, MenosZoomEvent),
                botaoPerspectiva, botaoTouch
            }
        };
        var alternar = new Button
        {
            Name = "BotaoOpcoesVista", Width = 72, Height = 72, Background = FundoAlternador,
            Content = new PathIcon { Data = Geometrias.Camadas, Width = 36, Height = 36, Foreground = Aux.Cor("#FF9DFDFF") }
        }.Centro();
        alternar.Resources["ButtonBackgroundPointerOver"] = FundoAlternador;
        alternar.Click += (_, _) => SetCurrentValue(IsExpandedProperty, !IsExpanded);
        var raiz = new StackPanel { Spacing = 8, Children = { opcoes, alternar } };
        Template = null; LogicalChildren.Add(raiz); VisualChildren.Add(raiz);
        Atualizar();
    }

    static RoutedEvent<RoutedEventArgs> Evento(string nome) =>
        RoutedEvent.Register<ViewOptionsPanel, RoutedEventArgs>(nome, RoutingStrategies.Bubble);

    public event EventHandler? Expanded;
    public event EventHandler<RoutedEventArgs>? MaisZoom { add => AddHandler(MaisZoomEvent, value); remove => RemoveHandler(MaisZoomEvent, value); }
    public event EventHandler<RoutedEventArgs>? MenosZoom { add => AddHandler(MenosZoomEvent, value); remove => RemoveHandler(MenosZoomEvent, value); }
    public event EventHandler<RoutedEventArgs>? Perspectiva { add => AddHandler(PerspectivaEvent, value); remove => RemoveHandler(PerspectivaEvent, value); }
    public event EventHandler<RoutedEventArgs>? Touch { add => AddHandler(TouchEvent, value); remove => RemoveHandler(TouchEvent, value); }

    public bool IsExpanded { get => GetValue(IsExpandedProperty); set => SetValue(IsExpandedProperty, value); }
    public bool IsNavigationModeChecked { get => GetValue(IsNavigationModeCheckedProperty); set => SetValue(IsNavigationModeCheckedProperty, value); }
    public bool IsPerspectiveModeEnabled { get => GetValue(IsPerspectiveModeEnabledProperty); set => SetValue(IsPerspectiveModeEnabledProperty, value); }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);
        if (e.Property.OwnerType != typeof(ViewOptionsPanel)) return;
        Atualizar();
        if (e.Property == IsExpandedProperty && IsExpanded) Expanded?.Invoke(this, EventArgs.Empty);
    }

    Button CriarBotao(string nome, Control conteudo, RoutedEvent<RoutedEventArgs> evento)
    {
        var botao = new Button
        {
            Name = nome, Width = 72, Height = 72, CornerRadius = new CornerRadius(8), Background = FundoBotao, Foreground = Brushes.Black,
            Content = conteudo
        }.Centro();
        botao.Resources["ButtonBackgroundPointerOver"] = FundoBotao;
        botao.Resources["ButtonForegroundPointerOver"] = Brushes.Black;
        botao.Click += (_, _) => RaiseEvent(new RoutedEventArgs(evento, this));
        return botao;
    }

    void Atualizar()
    {
        opcoes.IsVisible = IsExpanded;
        botaoPerspectiva.IsEnabled = IsPerspectiveModeEnabled;
        var marcado = IsNavigationModeChecked;
        botaoTouch.Background = marcado ? FundoMarcado : FundoBotao;
        botaoTouch.Resources["ButtonBackgroundPointerOver"] = botaoTouch.Background;
        textoTouch.Foreground = marcado ? Brushes.White : Brushes.Black;
    }
}
