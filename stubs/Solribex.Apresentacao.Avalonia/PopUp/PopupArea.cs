// Stand-in for the maker's control library (Solribex.Apresentacao.Avalonia): area that shows a popup over its content when tapped.
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.VisualTree;
using Solribex.Apresentacao.Avalonia.Comum;

namespace Solribex.Apresentacao.Avalonia.PopUp
{
    /// <summary>
    /// Tocar na área mostra <see cref="Popup"/> por cima do conteúdo (camada dentro do próprio controle, não uma janela).
    /// Com <see cref="IsLightDismissEnabled"/>, tocar fora do popup enquanto visível fecha-o.
    /// </summary>
    public class PopupArea : ContentControl
    {
        public static readonly StyledProperty<object?> PopupProperty =
            AvaloniaProperty.Register<PopupArea, object?>(nameof(Popup));
        public static readonly StyledProperty<bool> PopupIsVisibleProperty =
            AvaloniaProperty.Register<PopupArea, bool>(nameof(PopupIsVisible), defaultBindingMode: BindingMode.TwoWay);
        public static readonly StyledProperty<bool> IsLightDismissEnabledProperty =
            AvaloniaProperty.Register<PopupArea, bool>(nameof(IsLightDismissEnabled));
        public static readonly StyledProperty<bool> ClipPopupProperty =
            AvaloniaProperty.Register<PopupArea, bool>(nameof(ClipPopup));

        private readonly PortaConteudo apresentadorConteudo = new();
        private readonly PortaConteudo apresentadorPopup = new()
        {
            Name = "ApresentadorPopup",
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center
        };
        private readonly Border camadaPopup;

        public PopupArea()
        {
            camadaPopup = new Border
            {
                Name = "CamadaPopup",
                Background = Brushes.Transparent,
                IsVisible = false,
                Child = apresentadorPopup
            };

            var raiz = new Panel { Children = { apresentadorConteudo, camadaPopup } };
            // Sem template: a árvore é montada aqui e nenhum tema (nem o do tipo base) a substitui.
            Template = null;
            LogicalChildren.Add(raiz);
            VisualChildren.Add(raiz);

            AddHandler(TappedEvent, AoTocar, RoutingStrategies.Bubble, handledEventsToo: true);
        }

        public object? Popup { get => GetValue(PopupProperty); set => SetValue(PopupProperty, value); }
        public bool PopupIsVisible { get => GetValue(PopupIsVisibleProperty); set => SetValue(PopupIsVisibleProperty, value); }
        public bool IsLightDismissEnabled { get => GetValue(IsLightDismissEnabledProperty); set => SetValue(IsLightDismissEnabledProperty, value); }
        public bool ClipPopup { get => GetValue(ClipPopupProperty); set => SetValue(ClipPopupProperty, value); }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);

            if (change.Property == ContentProperty)
                apresentadorConteudo.Mostrar(Content);
            else if (change.Property == PopupProperty)
            {
                // O popup fica sempre na árvore lógica (vinculações vivas), só a camada aparece e desaparece.
                if (change.OldValue is Control antigo)
                    LogicalChildren.Remove(antigo);
                if (Popup is Control novo)
                    LogicalChildren.Add(novo);
                apresentadorPopup.Mostrar(Popup);
            }
            else if (change.Property == PopupIsVisibleProperty)
                camadaPopup.IsVisible = PopupIsVisible;
            else if (change.Property == ClipPopupProperty)
                ClipToBounds = ClipPopup;
        }

        private void AoTocar(object? remetente, TappedEventArgs e)
        {
            if (!PopupIsVisible)
            {
                SetCurrentValue(PopupIsVisibleProperty, true);
                return;
            }

            if (!IsLightDismissEnabled)
                return;

            var dentroDoPopup = e.Source is Visual origem &&
                                (origem == apresentadorPopup || apresentadorPopup.IsVisualAncestorOf(origem));
            if (!dentroDoPopup)
                SetCurrentValue(PopupIsVisibleProperty, false);
        }
    }
}
