// Stand-in for the maker's control library (Solribex.Apresentacao.Avalonia): area that shows a popup over its content when tapped.
using Avalonia.Input;
using Avalonia.VisualTree;

namespace Solribex.Apresentacao.Avalonia.PopUp;

public class PopupArea : ContentControl
{
    public static readonly StyledProperty<object?> PopupProperty = Aux.Prop<PopupArea, object?>(nameof(Popup));
    public static readonly StyledProperty<bool> PopupIsVisibleProperty = Aux.Prop<PopupArea, bool>(nameof(PopupIsVisible), duasVias: true);

    PortaConteudo apresentadorConteudo = new(), apresentadorPopup = new()
    {
        Name = "ApresentadorPopup", HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center
    };
    Border camadaPopup;

    public PopupArea()
    {
        camadaPopup = new Border { Name = "CamadaPopup", Background = Brushes.Transparent, IsVisible = false, Child = apresentadorPopup };
        var raiz = new Panel { Children = { apresentadorConteudo, camadaPopup } };
        Template = null; LogicalChildren.Add(raiz); VisualChildren.Add(raiz);
        AddHandler(TappedEvent, AoTocar, RoutingStrategies.Bubble, handledEventsToo: true);
    }

    public object? Popup { get => GetValue(PopupProperty); set => SetValue(PopupProperty, value); }
    public bool PopupIsVisible { get => GetValue(PopupIsVisibleProperty); set => SetValue(PopupIsVisibleProperty, value); }
    public bool IsLightDismissEnabled { get; set; }
    public bool ClipPopup { get => ClipToBounds; set => ClipToBounds = value; }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);
        if (e.Property == ContentProperty)
            apresentadorConteudo.Mostrar(Content);
        else if (e.Property == PopupProperty)
        {
            if (e.OldValue is Control antigo) LogicalChildren.Remove(antigo);
            if (Popup is Control novo) LogicalChildren.Add(novo);
            apresentadorPopup.Mostrar(Popup);
        }
        else if (e.Property == PopupIsVisibleProperty)
            camadaPopup.IsVisible = PopupIsVisible;
    }

    void AoTocar(object? remetente, TappedEventArgs e)
    {
        if (!PopupIsVisible) SetCurrentValue(PopupIsVisibleProperty, true);
        else if (IsLightDismissEnabled && !(e.Source is Visual o && (o == apresentadorPopup || apresentadorPopup.IsVisualAncestorOf(o))))
            SetCurrentValue(PopupIsVisibleProperty, false);
    }
}
