// Stand-in for the maker's control library (Solribex.Apresentacao.Avalonia): map view options (zoom, perspective, navigation mode).
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Solribex.Apresentacao.Avalonia.Comum;

namespace Solribex.Apresentacao.Avalonia.Expanders
{
    /// <summary>
    /// Botão que abre um pequeno painel com quatro botões: mais zoom, menos zoom, perspectiva e modo de navegação.
    /// Cada botão lança o seu evento roteado; nenhum altera estado por si (o modelo responde pelas vinculações).
    /// </summary>
    public class ViewOptionsPanel : TemplatedControl
    {
        private static readonly IBrush FundoBotao = new SolidColorBrush(Color.Parse("#FF5DE4FF"));
        private static readonly IBrush FundoMarcado = new SolidColorBrush(Color.Parse("#FF007798"));
        private static readonly IBrush FundoAlternador = new SolidColorBrush(Color.Parse("#B2000000"));
        private static readonly IBrush CorAlternador = new SolidColorBrush(Color.Parse("#FF9DFDFF"));

        public static readonly RoutedEvent<RoutedEventArgs> MaisZoomEvent =
            RoutedEvent.Register<ViewOptionsPanel, RoutedEventArgs>(nameof(MaisZoom), RoutingStrategies.Bubble);
        public static readonly RoutedEvent<RoutedEventArgs> MenosZoomEvent =
            RoutedEvent.Register<ViewOptionsPanel, RoutedEventArgs>(nameof(MenosZoom), RoutingStrategies.Bubble);
        public static readonly RoutedEvent<RoutedEventArgs> PerspectivaEvent =
            RoutedEvent.Register<ViewOptionsPanel, RoutedEventArgs>(nameof(Perspectiva), RoutingStrategies.Bubble);
        public static readonly RoutedEvent<RoutedEventArgs> TouchEvent =
            RoutedEvent.Register<ViewOptionsPanel, RoutedEventArgs>(nameof(Touch), RoutingStrategies.Bubble);

        public static readonly StyledProperty<bool> IsExpandedProperty =
            AvaloniaProperty.Register<ViewOptionsPanel, bool>(nameof(IsExpanded), defaultBindingMode: BindingMode.TwoWay);
        public static readonly StyledProperty<bool> IsNavigationModeCheckedProperty =
            AvaloniaProperty.Register<ViewOptionsPanel, bool>(nameof(IsNavigationModeChecked));
        public static readonly StyledProperty<bool> IsPerspectiveModeEnabledProperty =
            AvaloniaProperty.Register<ViewOptionsPanel, bool>(nameof(IsPerspectiveModeEnabled), true);

        private readonly StackPanel opcoes;
        private readonly Button botaoAlternar;
        private readonly Button botaoPerspectiva;
        private readonly Button botaoTouch;
        private readonly TextBlock textoTouch;

        public ViewOptionsPanel()
        {
            var botaoMaisZoom = CriarBotao("BotaoMaisZoom", new PathIcon { Data = Geometrias.Mais, Width = 28, Height = 28 }, MaisZoomEvent);
            var botaoMenosZoom = CriarBotao("BotaoMenosZoom", new PathIcon { Data = Geometrias.Menos, Width = 28, Height = 28 }, MenosZoomEvent);
            botaoPerspectiva = CriarBotao("BotaoPerspectiva", new TextBlock { Text = "3D", FontSize = 26, FontWeight = FontWeight.Bold }, PerspectivaEvent);
            textoTouch = new TextBlock { Text = "Touch", FontSize = 16, FontWeight = FontWeight.Bold };
            botaoTouch = CriarBotao("BotaoTouch", textoTouch, TouchEvent);

            opcoes = new StackPanel
            {
                Name = "PainelOpcoes",
                Spacing = 8,
                IsVisible = false,
                Children = { botaoMaisZoom, botaoMenosZoom, botaoPerspectiva, botaoTouch }
            };

            botaoAlternar = new Button
            {
                Name = "BotaoOpcoesVista",
                Width = 72,
                Height = 72,
                Background = FundoAlternador,
                HorizontalContentAlignment = HorizontalAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center,
                Content = new PathIcon { Data = Geometrias.Camadas, Width = 36, Height = 36, Foreground = CorAlternador }
            };
            botaoAlternar.Resources["ButtonBackgroundPointerOver"] = FundoAlternador;
            botaoAlternar.Click += (_, _) => SetCurrentValue(IsExpandedProperty, !IsExpanded);

            var raiz = new StackPanel { Spacing = 8, Children = { opcoes, botaoAlternar } };
            // Sem template: a árvore é montada aqui e nenhum tema (nem o do tipo base) a substitui.
            Template = null;
            LogicalChildren.Add(raiz);
            VisualChildren.Add(raiz);
            Atualizar();
        }

        /// <summary>Lançado quando o painel abre.</summary>
        public event EventHandler? Expanded;

        public event EventHandler<RoutedEventArgs>? MaisZoom
        {
            add => AddHandler(MaisZoomEvent, value);
            remove => RemoveHandler(MaisZoomEvent, value);
        }

        public event EventHandler<RoutedEventArgs>? MenosZoom
        {
            add => AddHandler(MenosZoomEvent, value);
            remove => RemoveHandler(MenosZoomEvent, value);
        }

        public event EventHandler<RoutedEventArgs>? Perspectiva
        {
            add => AddHandler(PerspectivaEvent, value);
            remove => RemoveHandler(PerspectivaEvent, value);
        }

        public event EventHandler<RoutedEventArgs>? Touch
        {
            add => AddHandler(TouchEvent, value);
            remove => RemoveHandler(TouchEvent, value);
        }

        public bool IsExpanded { get => GetValue(IsExpandedProperty); set => SetValue(IsExpandedProperty, value); }
        public bool IsNavigationModeChecked { get => GetValue(IsNavigationModeCheckedProperty); set => SetValue(IsNavigationModeCheckedProperty, value); }
        public bool IsPerspectiveModeEnabled { get => GetValue(IsPerspectiveModeEnabledProperty); set => SetValue(IsPerspectiveModeEnabledProperty, value); }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);

            if (change.Property.OwnerType != typeof(ViewOptionsPanel))
                return;

            Atualizar();
            if (change.Property == IsExpandedProperty && IsExpanded)
                Expanded?.Invoke(this, EventArgs.Empty);
        }

        private Button CriarBotao(string nome, Control conteudo, RoutedEvent<RoutedEventArgs> evento)
        {
            var botao = new Button
            {
                Name = nome,
                Width = 72,
                Height = 72,
                CornerRadius = new CornerRadius(8),
                Background = FundoBotao,
                Foreground = Brushes.Black,
                HorizontalContentAlignment = HorizontalAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center,
                Content = conteudo
            };
            botao.Resources["ButtonBackgroundPointerOver"] = FundoBotao;
            botao.Resources["ButtonForegroundPointerOver"] = Brushes.Black;
            botao.Click += (_, _) => RaiseEvent(new RoutedEventArgs(evento, this));
            return botao;
        }

        private void Atualizar()
        {
            opcoes.IsVisible = IsExpanded;
            botaoPerspectiva.IsEnabled = IsPerspectiveModeEnabled;

            var marcado = IsNavigationModeChecked;
            var fundo = marcado ? FundoMarcado : FundoBotao;
            botaoTouch.Background = fundo;
            botaoTouch.Resources["ButtonBackgroundPointerOver"] = fundo;
            textoTouch.Foreground = marcado ? Brushes.White : Brushes.Black;
        }
    }
}
