// Stand-in for the maker's control library (Solribex.Apresentacao.Avalonia): base view bound to a presentation model.
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Solribex.Apresentacao.Avalonia.Preview
{
    /// <summary>Vista cujo DataContext é o modelo de apresentação <typeparamref name="TModelo"/>.</summary>
    public class UserControl<TModelo> : global::Avalonia.Controls.UserControl, INotifyPropertyChanged
        where TModelo : class
    {
        private PropertyChangedEventHandler? propriedadeAlterada;

        event PropertyChangedEventHandler? INotifyPropertyChanged.PropertyChanged
        {
            add => propriedadeAlterada += value;
            remove => propriedadeAlterada -= value;
        }

        // Mantém o tema do UserControl (a chave de estilo seria o tipo derivado).
        protected override Type StyleKeyOverride => typeof(global::Avalonia.Controls.UserControl);

        public TModelo? Modelo { get; protected set; }

        public TModelo ModeloApresentacao => Modelo!;

        public TModelo? BaseViewModel => Modelo;

        protected void NotificarPropriedade([CallerMemberName] string? nome = null)
        {
            propriedadeAlterada?.Invoke(this, new PropertyChangedEventArgs(nome));
        }

        protected virtual void OnApresentacaoLocalizada()
        {
        }

        protected override void OnDataContextChanged(EventArgs e)
        {
            base.OnDataContextChanged(e);

            if (DataContext is not TModelo modelo)
                return;

            Modelo = modelo;
            NotificarPropriedade(nameof(Modelo));
            NotificarPropriedade(nameof(ModeloApresentacao));
            NotificarPropriedade(nameof(BaseViewModel));
            OnApresentacaoLocalizada();
        }
    }

    /// <summary>Vista com parâmetro de entrada e resultado (só tipos; sem membros extra).</summary>
    public class UserControl<TModelo, TParametro, TResultado> : UserControl<TModelo>
        where TModelo : class
    {
    }
}
