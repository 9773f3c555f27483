// Stands in for the maker's machine control library (Solribex.Maquina.Apresentacao.Avalonia): ControleSecoes, one
// toggle per section of the implement, QuantidadeVisivel at a time, each running Command with its section.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Threading;

namespace Solribex.Maquina.Apresentacao.Avalonia.Componentes.Navegacao
{
    /// <summary>
    /// Um botão por seção de <see cref="Secoes"/> (IsChecked segue a propriedade <c>Ligada</c> da seção; Tag é a seção),
    /// <see cref="QuantidadeVisivel"/> por vez, com "&lt;" e "&gt;" para passar as páginas. O clique executa
    /// <see cref="Command"/> com a seção; o botão não muda sozinho.
    /// </summary>
    public class ControleSecoes : UserControl
    {
        public static readonly StyledProperty<IEnumerable?> SecoesProperty =
            AvaloniaProperty.Register<ControleSecoes, IEnumerable?>(nameof(Secoes));

        public static readonly StyledProperty<int> QuantidadeVisivelProperty =
            AvaloniaProperty.Register<ControleSecoes, int>(nameof(QuantidadeVisivel), 8);

        public static readonly StyledProperty<ICommand?> CommandProperty =
            AvaloniaProperty.Register<ControleSecoes, ICommand?>(nameof(Command));

        public static readonly StyledProperty<bool> CalcularEnableProperty =
            AvaloniaProperty.Register<ControleSecoes, bool>(nameof(CalcularEnable));

        private readonly StackPanel _painelSecoes = new() { Orientation = Orientation.Horizontal, Spacing = 4 };
        private readonly Button _anterior = new() { Content = "<", VerticalAlignment = VerticalAlignment.Stretch };
        private readonly Button _proxima = new() { Content = ">", VerticalAlignment = VerticalAlignment.Stretch };
        private readonly List<object> _itens = new();
        private INotifyCollectionChanged? _colecaoObservada;
        private ICommand? _comandoObservado;
        private int _inicio;

        public ControleSecoes()
        {
            _anterior.Click += (_, _) => Paginar(-1);
            _proxima.Click += (_, _) => Paginar(1);

            Content = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Spacing = 4,
                Children = { _anterior, _painelSecoes, _proxima }
            };

            Reconstruir();
        }

        public IEnumerable? Secoes
        {
            get => GetValue(SecoesProperty);
            set => SetValue(SecoesProperty, value);
        }

        /// <summary>Quantos botões aparecem por vez (0 ou menos: todos).</summary>
        public int QuantidadeVisivel
        {
            get => GetValue(QuantidadeVisivelProperty);
            set => SetValue(QuantidadeVisivelProperty, value);
        }

        /// <summary>Executado com a seção quando o seu botão é clicado.</summary>
        public ICommand? Command
        {
            get => GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        /// <summary>Quando verdadeiro, cada botão só fica habilitado se <c>Command.CanExecute(seção)</c>.</summary>
        public bool CalcularEnable
        {
            get => GetValue(CalcularEnableProperty);
            set => SetValue(CalcularEnableProperty, value);
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);

            if (change.Property == SecoesProperty)
            {
                _inicio = 0;
                ObservarColecao();
                Reconstruir();
            }
            else if (change.Property == QuantidadeVisivelProperty)
            {
                Reconstruir();
            }
            else if (change.Property == CommandProperty)
            {
                ObservarComando();
                AtualizarHabilitados();
            }
            else if (change.Property == CalcularEnableProperty)
            {
                AtualizarHabilitados();
            }
        }

        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnAttachedToVisualTree(e);
            ObservarColecao();
            ObservarComando();
            Reconstruir();
        }

        protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnDetachedFromVisualTree(e);
            TrocarColecao(null);
            TrocarComando(null);
        }

        private void ObservarColecao() =>
            TrocarColecao(VisualRoot is not null ? Secoes as INotifyCollectionChanged : null);

        private void ObservarComando() => TrocarComando(VisualRoot is not null ? Command : null);

        private void TrocarColecao(INotifyCollectionChanged? colecao)
        {
            if (ReferenceEquals(colecao, _colecaoObservada))
                return;
            if (_colecaoObservada is not null)
                _colecaoObservada.CollectionChanged -= ColecaoAlterada;
            _colecaoObservada = colecao;
            if (colecao is not null)
                colecao.CollectionChanged += ColecaoAlterada;
        }

        private void TrocarComando(ICommand? comando)
        {
            if (ReferenceEquals(comando, _comandoObservado))
                return;
            if (_comandoObservado is not null)
                _comandoObservado.CanExecuteChanged -= PodeExecutarAlterado;
            _comandoObservado = comando;
            if (comando is not null)
                comando.CanExecuteChanged += PodeExecutarAlterado;
        }

        private void ColecaoAlterada(object? sender, NotifyCollectionChangedEventArgs e) => NaThreadDaTela(Reconstruir);

        private void PodeExecutarAlterado(object? sender, EventArgs e) => NaThreadDaTela(AtualizarHabilitados);

        private static void NaThreadDaTela(Action acao)
        {
            if (Dispatcher.UIThread.CheckAccess())
                acao();
            else
                Dispatcher.UIThread.Post(acao);
        }

        private int Visiveis => QuantidadeVisivel > 0 ? QuantidadeVisivel : int.MaxValue;

        private void Paginar(int sentido)
        {
            var visiveis = Math.Min(Visiveis, _itens.Count);
            _inicio += sentido * visiveis;
            Reconstruir(recarregarItens: false);
        }

        private void Reconstruir() => Reconstruir(recarregarItens: true);

        private void Reconstruir(bool recarregarItens)
        {
            if (recarregarItens)
            {
                _itens.Clear();
                if (Secoes is not null)
                    _itens.AddRange(Secoes.Cast<object>());
            }

            var visiveis = Math.Min(Visiveis, _itens.Count);
            _inicio = Math.Clamp(_inicio, 0, _itens.Count - visiveis);

            _painelSecoes.Children.Clear();
            for (var indice = _inicio; indice < _inicio + visiveis; indice++)
                _painelSecoes.Children.Add(CriarBotao(_itens[indice], indice + 1));

            var paginado = _itens.Count > visiveis;
            _anterior.IsVisible = _proxima.IsVisible = paginado;
            _anterior.IsEnabled = _inicio > 0;
            _proxima.IsEnabled = _inicio + visiveis < _itens.Count;

            AtualizarHabilitados();
        }

        private BotaoSecao CriarBotao(object secao, int numero)
        {
            var botao = new BotaoSecao { Content = numero.ToString(), Tag = secao, MinWidth = 48 };
            botao.Bind(ToggleButton.IsCheckedProperty, new Binding("Ligada") { Source = secao, Mode = BindingMode.OneWay });
            botao.Click += BotaoSecaoClicado;
            return botao;
        }

        private void BotaoSecaoClicado(object? sender, RoutedEventArgs e)
        {
            if (sender is not BotaoSecao { Tag: { } secao })
                return;

            var comando = Command;
            if (comando is not null && comando.CanExecute(secao))
                comando.Execute(secao);
        }

        private void AtualizarHabilitados()
        {
            var comando = Command;
            foreach (var botao in _painelSecoes.Children.OfType<BotaoSecao>())
                botao.IsEnabled = !CalcularEnable || (comando?.CanExecute(botao.Tag) ?? false);
        }

        /// <summary>ToggleButton que não muda sozinho: o estado vem só da seção.</summary>
        private sealed class BotaoSecao : ToggleButton
        {
            protected override Type StyleKeyOverride => typeof(ToggleButton);

            protected override void Toggle()
            {
            }
        }
    }
}
