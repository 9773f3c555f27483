// Stand-in for the maker's control library (Solribex.Apresentacao.Avalonia): small internal helpers.
using System;
using System.Windows.Input;
using Avalonia.Controls;
using Avalonia.Media;

namespace Solribex.Apresentacao.Avalonia.Comum
{
    internal sealed class ComandoSimples : ICommand
    {
        private readonly Action<object?> acao;

        public ComandoSimples(Action<object?> acao) => this.acao = acao;

        public event EventHandler? CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object? parameter) => true;

        public void Execute(object? parameter) => acao(parameter);
    }

    internal static class Geometrias
    {
        public static readonly Geometry Volante = Geometry.Parse(
            "M12,2 A10,10 0 1 0 12,22 A10,10 0 1 0 12,2 Z M12,5 A7,7 0 1 1 12,19 A7,7 0 1 1 12,5 Z M11,5 H13 V19 H11 Z M5,11 H19 V13 H5 Z");

        public static readonly Geometry Secoes = Geometry.Parse(
            "M2,14 H7 V22 H2 Z M9.5,14 H14.5 V22 H9.5 Z M17,14 H22 V22 H17 Z M2,4 H22 V7 H2 Z M11,7 H13 V12 H11 Z");

        public static readonly Geometry Mais = Geometry.Parse("M10,2 H14 V10 H22 V14 H14 V22 H10 V14 H2 V10 H10 Z");

        public static readonly Geometry Menos = Geometry.Parse("M2,10 H22 V14 H2 Z");

        public static readonly Geometry Camadas = Geometry.Parse(
            "M12,2 L22,7 L12,12 L2,7 Z M4,11 L12,15 L20,11 L22,12 L12,17 L2,12 Z M4,16 L12,20 L20,16 L22,17 L12,22 L2,17 Z");
    }

    internal static class Cores
    {
        /// <summary>Aplica (ou remove, se nulo) um recurso de tema do botão: o tema Fluent lê estas chaves por DynamicResource.</summary>
        public static void DefinirRecurso(Control controle, string chave, IBrush? pincel)
        {
            if (pincel is null)
                controle.Resources.Remove(chave);
            else
                controle.Resources[chave] = pincel;
        }

        public static IBrush? Degrade(IBrush? primeiro, IBrush? segundo)
        {
            if (primeiro is ISolidColorBrush a && segundo is ISolidColorBrush b && a.Color != b.Color)
            {
                return new LinearGradientBrush
                {
                    StartPoint = new global::Avalonia.RelativePoint(0, 0, global::Avalonia.RelativeUnit.Relative),
                    EndPoint = new global::Avalonia.RelativePoint(0, 1, global::Avalonia.RelativeUnit.Relative),
                    GradientStops = { new GradientStop(a.Color, 0), new GradientStop(b.Color, 1) }
                };
            }

            return primeiro ?? segundo;
        }
    }
}

namespace Solribex.Apresentacao.Avalonia.Comum
{
    /// <summary>
    /// Mostra o Content de um ContentControl montado sem template: o ContentControl já o tem como filho lógico,
    /// aqui só se torna filho visual (como faria o ContentPresenter de um template).
    /// </summary>
    internal sealed class PortaConteudo : Control
    {
        private Control? filho;

        public void Mostrar(object? conteudo)
        {
            var novo = conteudo switch
            {
                null => null,
                Control controle => controle,
                _ => new TextBlock { Text = conteudo.ToString() }
            };

            if (ReferenceEquals(novo, filho))
                return;

            if (filho is not null)
                VisualChildren.Remove(filho);

            filho = novo;

            if (filho is not null)
                VisualChildren.Add(filho);

            InvalidateMeasure();
        }

        protected override global::Avalonia.Size MeasureOverride(global::Avalonia.Size disponivel)
        {
            if (filho is null)
                return default;

            filho.Measure(disponivel);
            return filho.DesiredSize;
        }

        protected override global::Avalonia.Size ArrangeOverride(global::Avalonia.Size final)
        {
            filho?.Arrange(new global::Avalonia.Rect(final));
            return final;
        }
    }
}
