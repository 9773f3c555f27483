// Stand-in for the maker's control library (Solribex.Apresentacao.Avalonia): small internal helpers and the namespaces every file uses.
global using System;
global using System.Globalization;
global using System.Windows.Input;
global using Avalonia;
global using Avalonia.Controls;
global using Avalonia.Controls.Primitives;
global using Avalonia.Data;
global using Avalonia.Interactivity;
global using Avalonia.Layout;
global using Avalonia.Media;
global using Solribex.Apresentacao.Avalonia.Comum;

namespace Solribex.Apresentacao.Avalonia.Comum;

sealed class ComandoSimples(Action<object?> acao) : ICommand
{
    public event EventHandler? CanExecuteChanged { add { } remove { } }
    public bool CanExecute(object? p) => true;
    public void Execute(object? p) => acao(p);
}

static class Geometrias
{
    public static readonly Geometry
        Volante = Geometry.Parse("M12,2 A10,10 0 1 0 12,22 A10,10 0 1 0 12,2 Z M12,5 A7,7 0 1 1 12,19 A7,7 0 1 1 12,5 Z M11,5 H13 V19 H11 Z M5,11 H19 V13 H5 Z"),
        Secoes = Geometry.Parse("M2,14 H7 V22 H2 Z M9.5,14 H14.5 V22 H9.5 Z M17,14 H22 V22 H17 Z M2,4 H22 V7 H2 Z M11,7 H13 V12 H11 Z"),
        Mais = Geometry.Parse("M10,2 H14 V10 H22 V14 H14 V22 H10 V14 H2 V10 H10 Z"),
        Menos = Geometry.Parse("M2,10 H22 V14 H2 Z"),
        Camadas = Geometry.Parse("M12,2 L22,7 L12,12 L2,7 Z M4,11 L12,15 L20,11 L22,12 L12,17 L2,12 Z M4,16 L12,20 L20,16 L22,17 L12,22 L2,17 Z");
}

static class Aux
{
    public static IBrush Cor(string cor) => new SolidColorBrush(Color.Parse(cor));

#pragma warning disable AVP1001 // só chamado por inicializadores estáticos
    public static StyledProperty<T> Prop<TDono, T>(string nome, T padrao = default!, bool duasVias = false) where TDono : AvaloniaObject =>
        AvaloniaProperty.Register<TDono, T>(nome, padrao, defaultBindingMode: duasVias ? BindingMode.TwoWay : BindingMode.OneWay);

    public static void Recurso(this Control c, string chave, IBrush? pincel) { if (pincel is null) c.Resources.Remove(chave); else c.Resources[chave] = pincel; }

    public static void Por<T>(this AvaloniaObject o, StyledProperty<T> p, T valor) { if (valor is null) o.ClearValue(p); else o.SetValue(p, valor); }

    public static T Centro<T>(this T c) where T : ContentControl
    {
        c.HorizontalContentAlignment = HorizontalAlignment.Center;
        c.VerticalContentAlignment = VerticalAlignment.Center;
        return c;
    }

    public static IBrush? Degrade(IBrush? primeiro, IBrush? segundo) =>
        primeiro is ISolidColorBrush a && segundo is ISolidColorBrush b && a.Color != b.Color
            ? new LinearGradientBrush
            {
                StartPoint = new RelativePoint(0, 0, RelativeUnit.Relative),
                EndPoint = new RelativePoint(0, 1, RelativeUnit.Relative),
                GradientStops = { new GradientStop(a.Color, 0), new GradientStop(b.Color, 1) }
            }
            : primeiro ?? segundo;
}

sealed class PortaConteudo : Control
{
    Control? filho;

    public void Mostrar(object? conteudo)
    {
        var novo = conteudo switch { null => null, Control c => c, _ => new TextBlock { Text = conteudo.ToString() } };
        if (ReferenceEquals(novo, filho)) return;
        if (filho is not null) VisualChildren.Remove(filho);
        if ((filho = novo) is not null) VisualChildren.Add(novo!);
        InvalidateMeasure();
    }

    protected override Size MeasureOverride(Size disponivel) { filho?.Measure(disponivel); return filho?.DesiredSize ?? default; }

    protected override Size ArrangeOverride(Size final) { filho?.Arrange(new Rect(final)); return final; }
}
