// Stand-in for the maker's control library (Solribex.Apresentacao.Avalonia): buttons with the maker's V… look (text/icon, normal/pressed, checked/unchecked).
namespace Solribex.Apresentacao.Avalonia.Buttons;

public class VButton : Button
{
    public static readonly StyledProperty<Geometry?> VNormalIconOneProperty = Aux.Prop<VButton, Geometry?>(nameof(VNormalIconOne));
    public static readonly StyledProperty<Geometry?> VPressedIconOneProperty = Aux.Prop<VButton, Geometry?>(nameof(VPressedIconOne));

    PathIcon icone = new() { Name = "IconeVButton", IsVisible = false };
    TextBlock texto = new() { Name = "TextoVButton", IsVisible = false, TextWrapping = TextWrapping.Wrap, TextAlignment = TextAlignment.Center };

    public VButton() { Content = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 8, Children = { icone, texto } }; AtualizarConteudo(); }

    protected override Type StyleKeyOverride => typeof(Button);

    public Geometry? VNormalIconOne { get => GetValue(VNormalIconOneProperty); set => SetValue(VNormalIconOneProperty, value); }
    public Geometry? VPressedIconOne { get => GetValue(VPressedIconOneProperty); set => SetValue(VPressedIconOneProperty, value); }
    public string? VText { get; set; }
    public IBrush? VNormalBackground { get; set; }
    public IBrush? VPressedBackground { get; set; }
    public IBrush? VNormalForeground { get; set; }
    public IBrush? VPressedForeground { get; set; }
    public IBrush? VNormalBorderBrush { get; set; }
    public IBrush? VPressedBorderBrush { get; set; }
    public IBrush? VIconNormalForeground { get; set; }
    public IBrush? VIconPressedForeground { get; set; }
    public Thickness VBorderThickness { get => BorderThickness; set { if (value != default) BorderThickness = value; } }
    public CornerRadius VCornerRadius { get => CornerRadius; set { if (value != default) CornerRadius = value; } }
    public Thickness VPadding { get => Padding; set { if (value != default) Padding = value; } }
    public double VFontSize { get; set; } = 14;
    public FontWeight VFontWeight { get; set; } = FontWeight.Normal;
    public double VIconOneWidth { get; set; } = 24;
    public double VIconOneHeight { get; set; } = 24;
    public HorizontalAlignment VImageOneHorizontalAlignment { get; set; } = HorizontalAlignment.Center;
    public VerticalAlignment VImageOneVerticalAlignment { get; set; } = VerticalAlignment.Center;
    public HorizontalAlignment VTextHorizontalAlignment { get; set; } = HorizontalAlignment.Center;
    public VerticalAlignment VTextVerticalAlignment { get; set; } = VerticalAlignment.Center;

    protected override void OnInitialized()
    {
        base.OnInitialized();
        foreach (var (p, normal, premido) in new[] { (BackgroundProperty, VNormalBackground, VPressedBackground),
                     (ForegroundProperty, VNormalForeground, VPressedForeground), (BorderBrushProperty, VNormalBorderBrush, VPressedBorderBrush) })
        {
            this.Por(p, normal);
            this.Recurso($"Button{p.Name}PointerOver", normal);
            this.Recurso($"Button{p.Name}Pressed", premido ?? normal);
        }
        AtualizarConteudo();
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);
        if (e.Property == IsPressedProperty || e.Property.OwnerType == typeof(VButton)) AtualizarConteudo();
    }

    void AtualizarConteudo()
    {
        var premido = IsPressed;
        icone.Data = premido ? VPressedIconOne ?? VNormalIconOne : VNormalIconOne;
        icone.IsVisible = icone.Data is not null;
        icone.Width = VIconOneWidth;
        icone.Height = VIconOneHeight;
        icone.VerticalAlignment = VImageOneVerticalAlignment;
        icone.Por(ForegroundProperty, premido ? VIconPressedForeground ?? VIconNormalForeground : VIconNormalForeground);
        texto.Text = VText;
        texto.IsVisible = !string.IsNullOrEmpty(VText);
        texto.FontSize = VFontSize;
        texto.FontWeight = VFontWeight;
        texto.VerticalAlignment = VTextVerticalAlignment;
        HorizontalContentAlignment = texto.IsVisible ? VTextHorizontalAlignment : VImageOneHorizontalAlignment;
        VerticalContentAlignment = texto.IsVisible ? VTextVerticalAlignment : VImageOneVerticalAlignment;
    }
}

public enum IconType { Nenhum, Volante, Secoes }

public class VStatusButton : Button
{
    static readonly IBrush FundoMarcado = Aux.Cor("#FF43B6DB"), FundoDesmarcado = Aux.Cor("#FF101010"), IconeDesmarcado = Aux.Cor("#FF9DFDFF");

    public static readonly StyledProperty<bool> VIsCheckedProperty = Aux.Prop<VStatusButton, bool>(nameof(VIsChecked));
    public static readonly StyledProperty<Geometry?> VCheckedIconProperty = Aux.Prop<VStatusButton, Geometry?>(nameof(VCheckedIcon));
    public static readonly StyledProperty<Geometry?> VUncheckedIconProperty = Aux.Prop<VStatusButton, Geometry?>(nameof(VUncheckedIcon));

    PathIcon icone = new() { Name = "IconeStatus" };

    public VStatusButton()
    {
        Content = icone;
        this.Centro();
        Atualizar();
    }

    protected override Type StyleKeyOverride => typeof(Button);

    public bool VIsChecked { get => GetValue(VIsCheckedProperty); set => SetValue(VIsCheckedProperty, value); }
    public Geometry? VCheckedIcon { get => GetValue(VCheckedIconProperty); set => SetValue(VCheckedIconProperty, value); }
    public Geometry? VUncheckedIcon { get => GetValue(VUncheckedIconProperty); set => SetValue(VUncheckedIconProperty, value); }
    public IBrush? VCheckedIconForeground { get; set; }
    public IBrush? VUncheckedIconForeground { get; set; }
    public IBrush? VCheckedBackground1 { get; set; }
    public IBrush? VCheckedBackground2 { get; set; }
    public IBrush? VUncheckedBackground1 { get; set; }
    public IBrush? VUncheckedBackground2 { get; set; }
    public double VIconWidth { get; set; } = 56;
    public double VIconHeight { get; set; } = 56;
    public Thickness VBorderThickness { get => BorderThickness; set { if (value != default) BorderThickness = value; } }
    public IconType DefaultIconType { get; set; }

    protected override void OnInitialized() { base.OnInitialized(); Atualizar(); }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);
        if (e.Property.OwnerType == typeof(VStatusButton)) Atualizar();
    }

    void Atualizar()
    {
        var marcado = VIsChecked;
        PseudoClasses.Set(":checked", marcado);
        var padrao = DefaultIconType switch { IconType.Volante => Geometrias.Volante, IconType.Secoes => Geometrias.Secoes, _ => null };
        icone.Data = (marcado ? VCheckedIcon : VUncheckedIcon) ?? VCheckedIcon ?? VUncheckedIcon ?? padrao;
        icone.IsVisible = icone.Data is not null;
        icone.Width = VIconWidth;
        icone.Height = VIconHeight;
        icone.Foreground = marcado ? VCheckedIconForeground ?? Brushes.Black : VUncheckedIconForeground ?? IconeDesmarcado;
        var fundo = marcado
            ? Aux.Degrade(VCheckedBackground1, VCheckedBackground2) ?? FundoMarcado
            : Aux.Degrade(VUncheckedBackground1, VUncheckedBackground2) ?? FundoDesmarcado;
        Background = fundo;
        this.Recurso("ButtonBackgroundPointerOver", fundo);
        this.Recurso("ButtonBackgroundPressed", fundo);
    }
}
