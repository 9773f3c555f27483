// Stand-in for the maker's control library (Solribex.Apresentacao.Avalonia): panel whose header (icon + title) opens/closes its content.
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Solribex.Apresentacao.Avalonia.Comum;

namespace Solribex.Apresentacao.Avalonia.Expanders
{
    /// <summary>
    /// Cabeçalho (botão com ícone e título) e conteúdo visível só quando <see cref="IsExpanded"/>.
    /// Montado em código, sem template.
    /// </summary>
    public class InfoStatusPanel : ContentControl
    {
        private static readonly IBrush FundoPadrao = new SolidColorBrush(Color.Parse("#FF101010"));

        public static readonly RoutedEvent<RoutedEventArgs> ExpandedEvent =
            RoutedEvent.Register<InfoStatusPanel, RoutedEventArgs>(nameof(Expanded), RoutingStrategies.Bubble);

        public static readonly StyledProperty<bool> IsExpandedProperty =
            AvaloniaProperty.Register<InfoStatusPanel, bool>(nameof(IsExpanded), defaultBindingMode: BindingMode.TwoWay);
        public static readonly StyledProperty<string?> VTitleTextProperty =
            AvaloniaProperty.Register<InfoStatusPanel, string?>(nameof(VTitleText));
        public static readonly StyledProperty<Geometry?> VIconProperty =
            AvaloniaProperty.Register<InfoStatusPanel, Geometry?>(nameof(VIcon));
        public static readonly StyledProperty<Geometry?> VExpandedIconProperty =
            AvaloniaProperty.Register<InfoStatusPanel, Geometry?>(nameof(VExpandedIcon));
        public static readonly StyledProperty<IBrush?> VIconForegroundProperty =
            AvaloniaProperty.Register<InfoStatusPanel, IBrush?>(nameof(VIconForeground));
        public static readonly StyledProperty<double> VIconWidthProperty =
            AvaloniaProperty.Register<InfoStatusPanel, double>(nameof(VIconWidth), 48);
        public static readonly StyledProperty<double> VIconHeightProperty =
            AvaloniaProperty.Register<InfoStatusPanel, double>(nameof(VIconHeight), 48);
        public static readonly StyledProperty<double> VExpandedIconWidthProperty =
            AvaloniaProperty.Register<InfoStatusPanel, double>(nameof(VExpandedIconWidth), 32);
        public static readonly StyledProperty<double> VExpandedIconHeightProperty =
            AvaloniaProperty.Register<InfoStatusPanel, double>(nameof(VExpandedIconHeight), 32);
        public static readonly StyledProperty<IBrush?> VBackgroundProperty =
            AvaloniaProperty.Register<InfoStatusPanel, IBrush?>(nameof(VBackground));
        public static readonly StyledProperty<IBrush?> VBorderBrushProperty =
            AvaloniaProperty.Register<InfoStatusPanel, IBrush?>(nameof(VBorderBrush));
        public static readonly StyledProperty<Thickness> VBorderThicknessProperty =
            AvaloniaProperty.Register<InfoStatusPanel, Thickness>(nameof(VBorderThickness));

        private readonly Border moldura;
        private readonly Button cabecalho;
        private readonly PathIcon icone = new() { Name = "IconePainel" };
        private readonly TextBlock titulo = new()
        {
            Name = "TituloPainel",
            FontSize = 28,
            FontWeight = FontWeight.Bold,
            VerticalAlignment = VerticalAlignment.Center
        };
        private readonly PortaConteudo apresentador = new() { Margin = new Thickness(8), IsVisible = false };

        public InfoStatusPanel()
        {
            cabecalho = new Button
            {
                Name = "BotaoCabecalho",
                Background = Brushes.Transparent,
                BorderThickness = new Thickness(0),
                Padding = new Thickness(12),
                HorizontalAlignment = HorizontalAlignment.Stretch,
                HorizontalContentAlignment = HorizontalAlignment.Left,
                Content = new StackPanel
                {
                    Orientation = Orientation.Horizontal,
                    Spacing = 12,
                    Children = { icone, titulo }
                }
            };
            cabecalho.Resources["ButtonBackgroundPointerOver"] = Brushes.Transparent;
            cabecalho.Click += (_, _) => SetCurrentValue(IsExpandedProperty, !IsExpanded);

            moldura = new Border
            {
                CornerRadius = new CornerRadius(12),
                Child = new StackPanel { Children = { cabecalho, apresentador } }
            };

            // Sem template: a árvore é montada aqui e nenhum tema (nem o do tipo base) a substitui.

            Template = null;

            LogicalChildren.Add(moldura);
            VisualChildren.Add(moldura);
            Atualizar();
        }

        /// <summary>Lançado (a subir na árvore) quando o painel abre.</summary>
        public event EventHandler<RoutedEventArgs>? Expanded
        {
            add => AddHandler(ExpandedEvent, value);
            remove => RemoveHandler(ExpandedEvent, value);
        }

        public bool IsExpanded { get => GetValue(IsExpandedProperty); set => SetValue(IsExpandedProperty, value); }
        public string? VTitleText { get => GetValue(VTitleTextProperty); set => SetValue(VTitleTextProperty, value); }
        public Geometry? VIcon { get => GetValue(VIconProperty); set => SetValue(VIconProperty, value); }
        public Geometry? VExpandedIcon { get => GetValue(VExpandedIconProperty); set => SetValue(VExpandedIconProperty, value); }
        public IBrush? VIconForeground { get => GetValue(VIconForegroundProperty); set => SetValue(VIconForegroundProperty, value); }
        public double VIconWidth { get => GetValue(VIconWidthProperty); set => SetValue(VIconWidthProperty, value); }
        public double VIconHeight { get => GetValue(VIconHeightProperty); set => SetValue(VIconHeightProperty, value); }
        public double VExpandedIconWidth { get => GetValue(VExpandedIconWidthProperty); set => SetValue(VExpandedIconWidthProperty, value); }
        public double VExpandedIconHeight { get => GetValue(VExpandedIconHeightProperty); set => SetValue(VExpandedIconHeightProperty, value); }
        public IBrush? VBackground { get => GetValue(VBackgroundProperty); set => SetValue(VBackgroundProperty, value); }
        public IBrush? VBorderBrush { get => GetValue(VBorderBrushProperty); set => SetValue(VBorderBrushProperty, value); }
        public Thickness VBorderThickness { get => GetValue(VBorderThicknessProperty); set => SetValue(VBorderThicknessProperty, value); }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);

            if (change.Property == ContentProperty)
            {
                apresentador.Mostrar(Content);
            }
            else if (change.Property.OwnerType == typeof(InfoStatusPanel))
            {
                Atualizar();
                if (change.Property == IsExpandedProperty && IsExpanded)
                    RaiseEvent(new RoutedEventArgs(ExpandedEvent, this));
            }
        }

        private void Atualizar()
        {
            var aberto = IsExpanded;
            apresentador.IsVisible = aberto;

            icone.Data = aberto ? VExpandedIcon ?? VIcon : VIcon;
            icone.IsVisible = icone.Data is not null;
            icone.Width = aberto ? VExpandedIconWidth : VIconWidth;
            icone.Height = aberto ? VExpandedIconHeight : VIconHeight;

            var cor = VIconForeground ?? Brushes.White;
            icone.Foreground = cor;
            titulo.Foreground = cor;
            titulo.Text = VTitleText;
            titulo.IsVisible = aberto && !string.IsNullOrEmpty(VTitleText);

            moldura.Background = VBackground ?? FundoPadrao;
            moldura.BorderBrush = VBorderBrush;
            moldura.BorderThickness = VBorderThickness;
        }
    }
}
