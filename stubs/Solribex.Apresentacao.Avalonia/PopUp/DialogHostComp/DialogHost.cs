// Stand-in for the maker's control library (Solribex.Apresentacao.Avalonia): in-tree dialog host, found by identifier, that answers when it closes.
using System.Collections.Generic;
using System.Threading.Tasks;
using Avalonia.Controls.Templates;
using Solribex.Apresentacao.Avalonia.PopUp.DialogHostComp.Models;

namespace Solribex.Apresentacao.Avalonia.PopUp.DialogHostComp;

public class DialogOpenedEventArgs : EventArgs { }

public class DialogHost : ContentControl
{
    static readonly List<DialogHost> Registados = new();
    static readonly IBrush FundoPopup = Aux.Cor("#FF101010"), CorDestaque = Aux.Cor("#FF43B6DB");

    public static readonly StyledProperty<bool> IsOpenProperty = Aux.Prop<DialogHost, bool>(nameof(IsOpen), duasVias: true);
    public static readonly StyledProperty<IDataTemplate?> DialogContentTemplateProperty = Aux.Prop<DialogHost, IDataTemplate?>(nameof(DialogContentTemplate));

    PortaConteudo apresentadorProprio = new(), apresentadorDialogo = new() { Name = "ApresentadorDialogo" };
    Border fundo = new() { Name = "FundoEscurecido", Background = Aux.Cor("#99000000") };
    Control? dialogoMostrado, popupGerado;
    TaskCompletionSource<object?>? pendente;
    object? resposta;

    public DialogHost()
    {
        IsVisible = false;
        var raiz = new Panel { Children = { fundo, apresentadorProprio, apresentadorDialogo } };
        Template = null; LogicalChildren.Add(raiz); VisualChildren.Add(raiz);
        OpenDialogCommand = new ComandoSimples(_ => SetCurrentValue(IsOpenProperty, true));
        CloseDialogCommand = new ComandoSimples(Fechar);
    }

    public string? Identifier { get; set; }
    public bool IsOpen { get => GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }
    public IDataTemplate? DialogContentTemplate { get => GetValue(DialogContentTemplateProperty); set => SetValue(DialogContentTemplateProperty, value); }
    public ICommand OpenDialogCommand { get; }
    public ICommand CloseDialogCommand { get; } // o parâmetro é a resposta a quem espera por Show

    // Responde ao fechar: "Yes"/"No", "Ok" ou o parâmetro de CloseDialogCommand (CustomPopup); sem host com o identificador, null.
    public static Task<object?> Show(DialogType tipo, PopupConfigParams parametros, string identificador, EventHandler<DialogOpenedEventArgs>? aoAbrir = null)
    {
        for (var i = Registados.Count - 1; i >= 0; i--)
            if (Registados[i].Identifier == identificador)
                return Registados[i].Abrir(tipo, parametros ?? new PopupConfigParams(), aoAbrir);
        return Task.FromResult<object?>(null);
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);
        if (e.Property == ContentProperty) apresentadorProprio.Mostrar(Content);
        else if (e.Property == IsOpenProperty) { if (IsOpen) Mostrar(); else Esconder(); }
    }

    protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
    {
        base.OnAttachedToVisualTree(e);
        if (!Registados.Contains(this)) Registados.Add(this);
    }

    protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
    {
        base.OnDetachedFromVisualTree(e);
        Registados.Remove(this);
        Fechar(null);
    }

    Task<object?> Abrir(DialogType tipo, PopupConfigParams p, EventHandler<DialogOpenedEventArgs>? aoAbrir)
    {
        if (IsOpen) Fechar(null);
        var tarefa = pendente = new TaskCompletionSource<object?>(TaskCreationOptions.RunContinuationsAsynchronously);
        popupGerado = tipo == DialogType.CustomPopup ? null : CriarPopup(tipo, p);
        SetCurrentValue(IsOpenProperty, true);
        aoAbrir?.Invoke(this, new DialogOpenedEventArgs());
        return tarefa.Task;
    }

    void Fechar(object? valor) { resposta = valor; if (IsOpen) SetCurrentValue(IsOpenProperty, false); else Esconder(); }

    void Mostrar()
    {
        var dialogo = popupGerado ?? DialogContentTemplate?.Build(DataContext);
        TrocarDialogo(dialogo);
        apresentadorProprio.IsVisible = dialogo is null;
        fundo.IsVisible = dialogo is not null || Content is not null;
        IsVisible = true;
    }

    void Esconder()
    {
        IsVisible = false;
        TrocarDialogo(null);
        apresentadorProprio.IsVisible = true;
        popupGerado = null;
        var (tarefa, valor) = (pendente, resposta);
        (pendente, resposta) = (null, null);
        tarefa?.TrySetResult(valor);
    }

    void TrocarDialogo(Control? dialogo)
    {
        if (dialogoMostrado is not null) LogicalChildren.Remove(dialogoMostrado);
        if ((dialogoMostrado = dialogo) is not null) LogicalChildren.Add(dialogo!);
        apresentadorDialogo.Mostrar(dialogo);
    }

    static double Medida(double v) => v > 0 ? v : double.NaN;

    static TextBlock Texto(string nome, string? texto, double tamanho, IBrush? cor) => new()
    {
        Name = nome, Text = texto, FontSize = tamanho, Foreground = cor ?? Brushes.White, TextWrapping = TextWrapping.Wrap,
        TextAlignment = TextAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center
    };

    Control CriarPopup(DialogType tipo, PopupConfigParams p)
    {
        var titulo = Texto("TituloPopup", p.TitleText, p.TitleTextFontSize, p.TitleTextForeground);
        titulo.FontWeight = FontWeight.Bold;
        var texto = Texto("TextoPopup", p.ContentText, p.ContentTextFontSize, p.ContentTextForeground);
        texto.VerticalAlignment = VerticalAlignment.Center;
        texto.Margin = new Thickness(0, 8);
        Grid.SetRow(texto, 1);
        var botoes = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 24, HorizontalAlignment = HorizontalAlignment.Center, [Grid.RowProperty] = 2 };
        botoes.Children.AddRange(tipo == DialogType.ConfirmationPopup
            ? new[] { CriarBotao("BotaoSim", p.YesButtonText ?? "Sim", "Yes", p, true), CriarBotao("BotaoNao", p.NoButtonText ?? "Não", "No", p, false) }
            : new[] { CriarBotao("BotaoOk", "OK", "Ok", p, true) });
        return new Border
        {
            Name = "BordaPopup", Width = Medida(p.BorderWidth), Height = Medida(p.BorderHeight), CornerRadius = p.BorderCornerRadius,
            Background = FundoPopup, BorderBrush = CorDestaque, BorderThickness = new Thickness(2), Padding = new Thickness(24, 16),
            Child = new Grid { RowDefinitions = new RowDefinitions("Auto,*,Auto"), Children = { titulo, texto, botoes } }
        };
    }

    Button CriarBotao(string nome, string texto, string valorResposta, PopupConfigParams p, bool principal)
    {
        var fundo = principal ? CorDestaque : Brushes.Transparent;
        var frente = principal ? Brushes.Black : CorDestaque;
        var botao = new Button
        {
            Name = nome, Width = Medida(p.ButtonWidth), Height = Medida(p.ButtonHeight), FontSize = p.ButtonTextFontSize,
            Background = fundo, Foreground = frente, BorderBrush = CorDestaque, BorderThickness = new Thickness(2), CornerRadius = new CornerRadius(100),
            Content = texto
        }.Centro();
        botao.Resources["ButtonBackgroundPointerOver"] = fundo;
        botao.Resources["ButtonForegroundPointerOver"] = frente;
        botao.Resources["ButtonBorderBrushPointerOver"] = CorDestaque;
        botao.Click += (_, _) => Fechar(valorResposta);
        return botao;
    }
}
