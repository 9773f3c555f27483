// Stand-in for the maker's control library (Solribex.Apresentacao.Avalonia): button with text, one icon and normal/pressed colours.
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;
using Solribex.Apresentacao.Avalonia.Comum;

namespace Solribex.Apresentacao.Avalonia.Buttons
{
    public class VButton : Button
    {
        public static readonly StyledProperty<string?> VTextProperty =
            AvaloniaProperty.Register<VButton, string?>(nameof(VText));
        public static readonly StyledProperty<Geometry?> VNormalIconOneProperty =
            AvaloniaProperty.Register<VButton, Geometry?>(nameof(VNormalIconOne));
        public static readonly StyledProperty<Geometry?> VPressedIconOneProperty =
            AvaloniaProperty.Register<VButton, Geometry?>(nameof(VPressedIconOne));
        public static readonly StyledProperty<IBrush?> VNormalBackgroundProperty =
            AvaloniaProperty.Register<VButton, IBrush?>(nameof(VNormalBackground));
        public static readonly StyledProperty<IBrush?> VPressedBackgroundProperty =
            AvaloniaProperty.Register<VButton, IBrush?>(nameof(VPressedBackground));
        public static readonly StyledProperty<IBrush?> VNormalForegroundProperty =
            AvaloniaProperty.Register<VButton, IBrush?>(nameof(VNormalForeground));
        public static readonly StyledProperty<IBrush?> VPressedForegroundProperty =
            AvaloniaProperty.Register<VButton, IBrush?>(nameof(VPressedForeground));
        public static readonly StyledProperty<IBrush?> VNormalBorderBrushProperty =
            AvaloniaProperty.Register<VButton, IBrush?>(nameof(VNormalBorderBrush));
        public static readonly StyledProperty<IBrush?> VPressedBorderBrushProperty =
            AvaloniaProperty.Register<VButton, IBrush?>(nameof(VPressedBorderBrush));
        public static readonly StyledProperty<IBrush?> VIconNormalForegroundProperty =
            AvaloniaProperty.Register<VButton, IBrush?>(nameof(VIconNormalForeground));
        public static readonly StyledProperty<IBrush?> VIconPressedForegroundProperty =
            AvaloniaProperty.Register<VButton, IBrush?>(nameof(VIconPressedForeground));
        public static readonly StyledProperty<Thickness> VBorderThicknessProperty =
            AvaloniaProperty.Register<VButton, Thickness>(nameof(VBorderThickness));
        public static readonly StyledProperty<CornerRadius> VCornerRadiusProperty =
            AvaloniaProperty.Register<VButton, CornerRadius>(nameof(VCornerRadius));
        public static readonly StyledProperty<Thickness> VPaddingProperty =
            AvaloniaProperty.Register<VButton, Thickness>(nameof(VPadding));
        public static readonly StyledProperty<double> VFontSizeProperty =
            AvaloniaProperty.Register<VButton, double>(nameof(VFontSize), 14);
        public static readonly StyledProperty<FontWeight> VFontWeightProperty =
            AvaloniaProperty.Register<VButton, FontWeight>(nameof(VFontWeight), FontWeight.Normal);
        public static readonly StyledProperty<double> VIconOneWidthProperty =
            AvaloniaProperty.Register<VButton, double>(nameof(VIconOneWidth), 24);
        public static readonly StyledProperty<double> VIconOneHeightProperty =
            AvaloniaProperty.Register<VButton, double>(nameof(VIconOneHeight), 24);
        public static readonly StyledProperty<HorizontalAlignment> VImageOneHorizontalAlignmentProperty =
            AvaloniaProperty.Register<VButton, HorizontalAlignment>(nameof(VImageOneHorizontalAlignment), HorizontalAlignment.Center);
        public static readonly StyledProperty<VerticalAlignment> VImageOneVerticalAlignmentProperty =
            AvaloniaProperty.Register<VButton, VerticalAlignment>(nameof(VImageOneVerticalAlignment), VerticalAlignment.Center);
        public static readonly StyledProperty<HorizontalAlignment> VTextHorizontalAlignmentProperty =
            AvaloniaProperty.Register<VButton, HorizontalAlignment>(nameof(VTextHorizontalAlignment), HorizontalAlignment.Center);
        public static readonly StyledProperty<VerticalAlignment> VTextVerticalAlignmentProperty =
            AvaloniaProperty.Register<VButton, VerticalAlignment>(nameof(VTextVerticalAlignment), VerticalAlignment.Center);

        private readonly PathIcon icone = new() { IsVisible = false };
        private readonly TextBlock texto = new() { IsVisible = false, TextWrapping = TextWrapping.Wrap, TextAlignment = TextAlignment.Center };

        public VButton()
        {
            icone.Name = "IconeVButton";
            texto.Name = "TextoVButton";
            Content = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Spacing = 8,
                Children = { icone, texto }
            };
            AtualizarCores();
            AtualizarConteudo();
        }

        protected override Type StyleKeyOverride => typeof(Button);

        public string? VText { get => GetValue(VTextProperty); set => SetValue(VTextProperty, value); }
        public Geometry? VNormalIconOne { get => GetValue(VNormalIconOneProperty); set => SetValue(VNormalIconOneProperty, value); }
        public Geometry? VPressedIconOne { get => GetValue(VPressedIconOneProperty); set => SetValue(VPressedIconOneProperty, value); }
        public IBrush? VNormalBackground { get => GetValue(VNormalBackgroundProperty); set => SetValue(VNormalBackgroundProperty, value); }
        public IBrush? VPressedBackground { get => GetValue(VPressedBackgroundProperty); set => SetValue(VPressedBackgroundProperty, value); }
        public IBrush? VNormalForeground { get => GetValue(VNormalForegroundProperty); set => SetValue(VNormalForegroundProperty, value); }
        public IBrush? VPressedForeground { get => GetValue(VPressedForegroundProperty); set => SetValue(VPressedForegroundProperty, value); }
        public IBrush? VNormalBorderBrush { get => GetValue(VNormalBorderBrushProperty); set => SetValue(VNormalBorderBrushProperty, value); }
        public IBrush? VPressedBorderBrush { get => GetValue(VPressedBorderBrushProperty); set => SetValue(VPressedBorderBrushProperty, value); }
        public IBrush? VIconNormalForeground { get => GetValue(VIconNormalForegroundProperty); set => SetValue(VIconNormalForegroundProperty, value); }
        public IBrush? VIconPressedForeground { get => GetValue(VIconPressedForegroundProperty); set => SetValue(VIconPressedForegroundProperty, value); }
        public Thickness VBorderThickness { get => GetValue(VBorderThicknessProperty); set => SetValue(VBorderThicknessProperty, value); }
        public CornerRadius VCornerRadius { get => GetValue(VCornerRadiusProperty); set => SetValue(VCornerRadiusProperty, value); }
        public Thickness VPadding { get => GetValue(VPaddingProperty); set => SetValue(VPaddingProperty, value); }
        public double VFontSize { get => GetValue(VFontSizeProperty); set => SetValue(VFontSizeProperty, value); }
        public FontWeight VFontWeight { get => GetValue(VFontWeightProperty); set => SetValue(VFontWeightProperty, value); }
        public double VIconOneWidth { get => GetValue(VIconOneWidthProperty); set => SetValue(VIconOneWidthProperty, value); }
        public double VIconOneHeight { get => GetValue(VIconOneHeightProperty); set => SetValue(VIconOneHeightProperty, value); }
        public HorizontalAlignment VImageOneHorizontalAlignment { get => GetValue(VImageOneHorizontalAlignmentProperty); set => SetValue(VImageOneHorizontalAlignmentProperty, value); }
        public VerticalAlignment VImageOneVerticalAlignment { get => GetValue(VImageOneVerticalAlignmentProperty); set => SetValue(VImageOneVerticalAlignmentProperty, value); }
        public HorizontalAlignment VTextHorizontalAlignment { get => GetValue(VTextHorizontalAlignmentProperty); set => SetValue(VTextHorizontalAlignmentProperty, value); }
        public VerticalAlignment VTextVerticalAlignment { get => GetValue(VTextVerticalAlignmentProperty); set => SetValue(VTextVerticalAlignmentProperty, value); }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);

            var p = change.Property;
            if (p == VNormalBackgroundProperty || p == VPressedBackgroundProperty ||
                p == VNormalForegroundProperty || p == VPressedForegroundProperty ||
                p == VNormalBorderBrushProperty || p == VPressedBorderBrushProperty)
            {
                AtualizarCores();
            }
            else if (p == VBorderThicknessProperty)
            {
                BorderThickness = VBorderThickness;
            }
            else if (p == VCornerRadiusProperty)
            {
                CornerRadius = VCornerRadius;
            }
            else if (p == VPaddingProperty)
            {
                Padding = VPadding;
            }
            else if (p == IsPressedProperty || p.OwnerType == typeof(VButton))
            {
                AtualizarConteudo();
            }
        }

        // Cores normais nas propriedades do botão; as de "pressionado" nos recursos que o tema Fluent lê.
        private void AtualizarCores()
        {
            if (VNormalBackground is { } fundo) Background = fundo; else ClearValue(BackgroundProperty);
            if (VNormalForeground is { } frente) Foreground = frente; else ClearValue(ForegroundProperty);
            if (VNormalBorderBrush is { } borda) BorderBrush = borda; else ClearValue(BorderBrushProperty);

            Cores.DefinirRecurso(this, "ButtonBackgroundPointerOver", VNormalBackground);
            Cores.DefinirRecurso(this, "ButtonBackgroundPressed", VPressedBackground ?? VNormalBackground);
            Cores.DefinirRecurso(this, "ButtonForegroundPointerOver", VNormalForeground);
            Cores.DefinirRecurso(this, "ButtonForegroundPressed", VPressedForeground ?? VNormalForeground);
            Cores.DefinirRecurso(this, "ButtonBorderBrushPointerOver", VNormalBorderBrush);
            Cores.DefinirRecurso(this, "ButtonBorderBrushPressed", VPressedBorderBrush ?? VNormalBorderBrush);
        }

        private void AtualizarConteudo()
        {
            var pressionado = IsPressed;

            var geometria = pressionado ? VPressedIconOne ?? VNormalIconOne : VNormalIconOne;
            icone.Data = geometria;
            icone.IsVisible = geometria is not null;
            icone.Width = VIconOneWidth;
            icone.Height = VIconOneHeight;
            icone.VerticalAlignment = VImageOneVerticalAlignment;
            var corIcone = pressionado ? VIconPressedForeground ?? VIconNormalForeground : VIconNormalForeground;
            if (corIcone is not null) icone.Foreground = corIcone; else icone.ClearValue(PathIcon.ForegroundProperty);

            texto.Text = VText;
            texto.IsVisible = !string.IsNullOrEmpty(VText);
            texto.FontSize = VFontSize;
            texto.FontWeight = VFontWeight;
            texto.VerticalAlignment = VTextVerticalAlignment;

            var temTexto = texto.IsVisible;
            HorizontalContentAlignment = temTexto ? VTextHorizontalAlignment : VImageOneHorizontalAlignment;
            VerticalContentAlignment = temTexto ? VTextVerticalAlignment : VImageOneVerticalAlignment;
        }
    }
}
