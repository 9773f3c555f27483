// Stand-in for the maker's presentation framework (Solribex.Presentation.View): a command that runs one execution
// at a time, and the base of observable presentation models.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Solribex.Presentation.View
{
    public sealed class SynchronizedCommand : ICommand
    {
        private readonly Func<object?, Task> acao;
        private bool executando;

        public SynchronizedCommand(Action acao) : this(_ => { acao(); return Task.CompletedTask; }) { }

        public SynchronizedCommand(Func<Task> acao) : this(_ => acao()) { }

        public SynchronizedCommand(Action<object?> acao) : this(p => { acao(p); return Task.CompletedTask; }) { }

        public SynchronizedCommand(Func<object?, Task> acao) => this.acao = acao;

        public event EventHandler? CanExecuteChanged;

        public bool CanExecute(object? parameter) => !executando;

        public async void Execute(object? parameter) => await ExecuteAsync(parameter);

        public async Task ExecuteAsync(object? parameter)
        {
            if (executando) return;
            executando = true;
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            try
            {
                await acao(parameter);
            }
            finally
            {
                executando = false;
                CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public abstract class ModeloObservavel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        protected bool Definir<T>(ref T campo, T valor, [CallerMemberName] string? nome = null)
        {
            if (EqualityComparer<T>.Default.Equals(campo, valor)) return false;
            campo = valor;
            Notificar(nome);
            return true;
        }

        protected void Notificar([CallerMemberName] string? nome = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nome));
    }
}
