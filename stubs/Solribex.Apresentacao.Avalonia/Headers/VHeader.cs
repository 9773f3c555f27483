// Stand-in for the maker's control library (Solribex.Apresentacao.Avalonia): top bar with texts and the maker's logo button.
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Layout;
using Avalonia.Media;
using Solribex.Apresentacao.Avalonia.Comum;

namespace Solribex.Apresentacao.Avalonia.Headers
{
    /// <summary>Barra superior: textos à esquerda e, à direita, a parte dos ícones com o botão do logótipo.</summary>
    public class VHeader : TemplatedControl
    {
        public static readonly StyledProperty<string?> VFirstTextProperty =
            AvaloniaProperty.Register<VHeader, string?>(nameof(VFirstText));
        public static readonly StyledProperty<string?> VSecondTextProperty =
            AvaloniaProperty.Register<VHeader, string?>(nameof(VSecondText));
        public static readonly StyledProperty<bool> VIsFirstTextVisibleProperty =
            AvaloniaProperty.Register<VHeader, bool>(nameof(VIsFirstTextVisible), true);
        public static readonly StyledProperty<bool> VIsSecondTextVisibleProperty =
            AvaloniaProperty.Register<VHeader, bool>(nameof(VIsSecondTextVisible), true);
        public static readonly StyledProperty<double> VTextsFontSizeProperty =
            AvaloniaProperty.Register<VHeader, double>(nameof(VTextsFontSize), 28);
        public static readonly StyledProperty<FontWeight> VTextsFontWeightProperty =
            AvaloniaProperty.Register<VHeader, FontWeight>(nameof(VTextsFontWeight), FontWeight.Normal);
        public static readonly StyledProperty<IBrush?> VTextsForegroundProperty =
            AvaloniaProperty.Register<VHeader, IBrush?>(nameof(VTextsForeground));
        public static readonly StyledProperty<double> VTextsWidthProperty =
            AvaloniaProperty.Register<VHeader, double>(nameof(VTextsWidth), double.NaN);
        public static readonly StyledProperty<IBrush?> VHeaderBackgroundProperty =
            AvaloniaProperty.Register<VHeader, IBrush?>(nameof(VHeaderBackground));
        public static readonly StyledProperty<double> VHeaderHeightProperty =
            AvaloniaProperty.Register<VHeader, double>(nameof(VHeaderHeight), 64);
        public static readonly StyledProperty<double> VIconsPartWidthProperty =
            AvaloniaProperty.Register<VHeader, double>(nameof(VIconsPartWidth), double.NaN);
        public static readonly StyledProperty<Geometry?> VButtonIconTwoProperty =
            AvaloniaProperty.Register<VHeader, Geometry?>(nameof(VButtonIconTwo));
        public static readonly StyledProperty<IBrush?> VButtonIconTwoForegroundProperty =
            AvaloniaProperty.Register<VHeader, IBrush?>(nameof(VButtonIconTwoForeground));
        public static readonly StyledProperty<IBrush?> VButtonNormalBackgroundProperty =
            AvaloniaProperty.Register<VHeader, IBrush?>(nameof(VButtonNormalBackground));
        public static readonly StyledProperty<IBrush?> VButtonPressedBackgroundProperty =
            AvaloniaProperty.Register<VHeader, IBrush?>(nameof(VButtonPressedBackground));
        public static readonly StyledProperty<double> VButtonSolribexHeightProperty =
            AvaloniaProperty.Register<VHeader, double>(nameof(VButtonSolribexHeight), 40);

        private readonly Border fundo;
        private readonly StackPanel textos;
        private readonly TextBlock primeiroTexto = new() { Name = "PrimeiroTexto", VerticalAlignment = VerticalAlignment.Center };
        private readonly TextBlock segundoTexto = new() { Name = "SegundoTexto", VerticalAlignment = VerticalAlignment.Center };
        private readonly Border parteIcones;
        private readonly Button botaoLogo;
        private readonly Path logo = new() { Stretch = Stretch.Uniform };

        public VHeader()
        {
            textos = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Spacing = 16,
                Margin = new Thickness(24, 0, 0, 0),
                VerticalAlignment = VerticalAlignment.Center,
                Children = { primeiroTexto, segundoTexto }
            };
            botaoLogo = new Button
            {
                Name = "BotaoLogo",
                Content = logo,
                Padding = new Thickness(8, 0),
                BorderThickness = new Thickness(0),
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Center
            };
            parteIcones = new Border { Child = botaoLogo, [Grid.ColumnProperty] = 1 };
            fundo = new Border
            {
                Child = new Grid
                {
                    ColumnDefinitions = new ColumnDefinitions("*,Auto"),
                    Children = { textos, parteIcones }
                }
            };

            // Sem template: a árvore é montada aqui e nenhum tema (nem o do tipo base) a substitui.

            Template = null;

            LogicalChildren.Add(fundo);
            VisualChildren.Add(fundo);
            Atualizar();
        }

        public string? VFirstText { get => GetValue(VFirstTextProperty); set => SetValue(VFirstTextProperty, value); }
        public string? VSecondText { get => GetValue(VSecondTextProperty); set => SetValue(VSecondTextProperty, value); }
        public bool VIsFirstTextVisible { get => GetValue(VIsFirstTextVisibleProperty); set => SetValue(VIsFirstTextVisibleProperty, value); }
        public bool VIsSecondTextVisible { get => GetValue(VIsSecondTextVisibleProperty); set => SetValue(VIsSecondTextVisibleProperty, value); }
        public double VTextsFontSize { get => GetValue(VTextsFontSizeProperty); set => SetValue(VTextsFontSizeProperty, value); }
        public FontWeight VTextsFontWeight { get => GetValue(VTextsFontWeightProperty); set => SetValue(VTextsFontWeightProperty, value); }
        public IBrush? VTextsForeground { get => GetValue(VTextsForegroundProperty); set => SetValue(VTextsForegroundProperty, value); }
        public double VTextsWidth { get => GetValue(VTextsWidthProperty); set => SetValue(VTextsWidthProperty, value); }
        public IBrush? VHeaderBackground { get => GetValue(VHeaderBackgroundProperty); set => SetValue(VHeaderBackgroundProperty, value); }
        public double VHeaderHeight { get => GetValue(VHeaderHeightProperty); set => SetValue(VHeaderHeightProperty, value); }
        public double VIconsPartWidth { get => GetValue(VIconsPartWidthProperty); set => SetValue(VIconsPartWidthProperty, value); }
        public Geometry? VButtonIconTwo { get => GetValue(VButtonIconTwoProperty); set => SetValue(VButtonIconTwoProperty, value); }
        public IBrush? VButtonIconTwoForeground { get => GetValue(VButtonIconTwoForegroundProperty); set => SetValue(VButtonIconTwoForegroundProperty, value); }
        public IBrush? VButtonNormalBackground { get => GetValue(VButtonNormalBackgroundProperty); set => SetValue(VButtonNormalBackgroundProperty, value); }
        public IBrush? VButtonPressedBackground { get => GetValue(VButtonPressedBackgroundProperty); set => SetValue(VButtonPressedBackgroundProperty, value); }
        public double VButtonSolribexHeight { get => GetValue(VButtonSolribexHeightProperty); set => SetValue(VButtonSolribexHeightProperty, value); }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);

            if (change.Property.OwnerType == typeof(VHeader))
                Atualizar();
        }

        private void Atualizar()
        {
            fundo.Background = VHeaderBackground;
            fundo.Height = VHeaderHeight;
            textos.Width = VTextsWidth;
            parteIcones.Width = VIconsPartWidth;

            foreach (var (bloco, texto, visivel) in new[]
                     {
                         (primeiroTexto, VFirstText, VIsFirstTextVisible),
                         (segundoTexto, VSecondText, VIsSecondTextVisible)
                     })
            {
                bloco.Text = texto;
                bloco.IsVisible = visivel && !string.IsNullOrEmpty(texto);
                bloco.FontSize = VTextsFontSize;
                // Sem VTextsFontWeight explícito, herda o FontWeight do cabeçalho.
                if (IsSet(VTextsFontWeightProperty)) bloco.FontWeight = VTextsFontWeight; else bloco.ClearValue(TextBlock.FontWeightProperty);
                if (VTextsForeground is not null) bloco.Foreground = VTextsForeground; else bloco.ClearValue(TextBlock.ForegroundProperty);
            }

            logo.Data = VButtonIconTwo;
            logo.IsVisible = VButtonIconTwo is not null;
            logo.Height = VButtonSolribexHeight;
            logo.Fill = VButtonIconTwoForeground ?? Brushes.White;

            if (VButtonNormalBackground is not null) botaoLogo.Background = VButtonNormalBackground; else botaoLogo.ClearValue(BackgroundProperty);
            Cores.DefinirRecurso(botaoLogo, "ButtonBackgroundPointerOver", VButtonNormalBackground);
            Cores.DefinirRecurso(botaoLogo, "ButtonBackgroundPressed", VButtonPressedBackground ?? VButtonNormalBackground);
        }
    }
}
