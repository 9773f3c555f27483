// Stand-in for the maker's control library (Solribex.Apresentacao.Avalonia): panel whose header (icon + title) opens/closes its content.
namespace Solribex.Apresentacao.Avalonia.Expanders;

public class InfoStatusPanel : ContentControl
{
    public static readonly RoutedEvent<RoutedEventArgs> ExpandedEvent = RoutedEvent.Register<InfoStatusPanel, RoutedEventArgs>(nameof(Expanded), RoutingStrategies.Bubble);
    public static readonly StyledProperty<bool> IsExpandedProperty = Aux.Prop<InfoStatusPanel, bool>(nameof(IsExpanded), duasVias: true);
    public static readonly StyledProperty<Geometry?> VIconProperty = Aux.Prop<InfoStatusPanel, Geometry?>(nameof(VIcon));
    public static readonly StyledProperty<Geometry?> VExpandedIconProperty = Aux.Prop<InfoStatusPanel, Geometry?>(nameof(VExpandedIcon));

    Border moldura;
    PathIcon icone = new() { Name = "IconePainel", Foreground = Brushes.White };
    TextBlock titulo = new() { Name = "TituloPainel", FontSize = 28, FontWeight = FontWeight.Bold, VerticalAlignment = VerticalAlignment.Center, Foreground = Brushes.White };
    PortaConteudo apresentador = new() { Margin = new Thickness(8), IsVisible = false };

    public InfoStatusPanel()
    {
        var cabecalho = new Button
        {
            Name = "BotaoCabecalho", Background = Brushes.Transparent, BorderThickness = new Thickness(0), Padding = new Thickness(12),
            HorizontalAlignment = HorizontalAlignment.Stretch, HorizontalContentAlignment = HorizontalAlignment.Left,
            Content = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 12, Children = { icone, titulo } }
        };
        cabecalho.Resources["ButtonBackgroundPointerOver"] = Brushes.Transparent;
        cabecalho.Click += (_, _) => SetCurrentValue(IsExpandedProperty, !IsExpanded);
        moldura = new Border { CornerRadius = new CornerRadius(12), Background = Aux.Cor("#FF101010"), Child = new StackPanel { Children = { cabecalho, apresentador } } };
        Template = null; LogicalChildren.Add(moldura); VisualChildren.Add(moldura);
        Atualizar();
    }

    public event EventHandler<RoutedEventArgs>? Expanded { add => AddHandler(ExpandedEvent, value); remove => RemoveHandler(ExpandedEvent, value); }

    public bool IsExpanded { get => GetValue(IsExpandedProperty); set => SetValue(IsExpandedProperty, value); }
    public Geometry? VIcon { get => GetValue(VIconProperty); set => SetValue(VIconProperty, value); }
    public Geometry? VExpandedIcon { get => GetValue(VExpandedIconProperty); set => SetValue(VExpandedIconProperty, value); }
    public string? VTitleText { get; set; }
    public IBrush? VIconForeground { get => icone.Foreground; set => icone.Foreground = titulo.Foreground = value ?? Brushes.White; }
    public double VIconWidth { get; set; } = 48;
    public double VIconHeight { get; set; } = 48;
    public double VExpandedIconWidth { get; set; } = 32;
    public double VExpandedIconHeight { get; set; } = 32;
    public IBrush? VBackground { get => moldura.Background; set => moldura.Background = value ?? Aux.Cor("#FF101010"); }
    public IBrush? VBorderBrush { get => moldura.BorderBrush; set => moldura.BorderBrush = value; }
    public Thickness VBorderThickness { get => moldura.BorderThickness; set => moldura.BorderThickness = value; }

    protected override void OnInitialized() { base.OnInitialized(); Atualizar(); }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);
        if (e.Property == ContentProperty) apresentador.Mostrar(Content);
        else if (e.Property.OwnerType == typeof(InfoStatusPanel))
        {
            Atualizar();
            if (e.Property == IsExpandedProperty && IsExpanded) RaiseEvent(new RoutedEventArgs(ExpandedEvent, this));
        }
    }

    void Atualizar()
    {
        var aberto = apresentador.IsVisible = IsExpanded;
        icone.IsVisible = (icone.Data = aberto ? VExpandedIcon ?? VIcon : VIcon) is not null;
        icone.Width = aberto ? VExpandedIconWidth : VIconWidth;
        icone.Height = aberto ? VExpandedIconHeight : VIconHeight;
        titulo.Text = VTitleText;
        titulo.IsVisible = aberto && !string.IsNullOrEmpty(VTitleText);
    }
}
