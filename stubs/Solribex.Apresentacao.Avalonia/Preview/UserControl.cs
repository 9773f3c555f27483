// Stand-in for the maker's control library (Solribex.Apresentacao.Avalonia): base view bound to a presentation model.
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Solribex.Apresentacao.Avalonia.Preview;

public class UserControl<TModelo> : global::Avalonia.Controls.UserControl, INotifyPropertyChanged
    where TModelo : class
{
    PropertyChangedEventHandler? propriedadeAlterada;

    event PropertyChangedEventHandler? INotifyPropertyChanged.PropertyChanged { add => propriedadeAlterada += value; remove => propriedadeAlterada -= value; }

    // Mantém o tema do UserControl (a chave de estilo seria o tipo derivado).
    protected override Type StyleKeyOverride => typeof(global::Avalonia.Controls.UserControl);

    public TModelo? Modelo { get; protected set; }
    public TModelo ModeloApresentacao => Modelo!;
    public TModelo? BaseViewModel => Modelo;

    protected void NotificarPropriedade([CallerMemberName] string? nome = null) =>
        propriedadeAlterada?.Invoke(this, new PropertyChangedEventArgs(nome));

    protected virtual void OnApresentacaoLocalizada() { }

    protected override void OnDataContextChanged(EventArgs e)
    {
        base.OnDataContextChanged(e);
        if (DataContext is not TModelo modelo) return;
        Modelo = modelo;
        foreach (var nome in new[] { nameof(Modelo), nameof(ModeloApresentacao), nameof(BaseViewModel) }) NotificarPropriedade(nome);
        OnApresentacaoLocalizada();
    }
}

public class UserControl<TModelo, TParametro, TResultado> : UserControl<TModelo> where TModelo : class { }
