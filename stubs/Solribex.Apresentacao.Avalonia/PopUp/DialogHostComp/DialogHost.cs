// Stand-in for the maker's control library (Solribex.Apresentacao.Avalonia): in-tree dialog host, found by identifier, that answers when it closes.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Solribex.Apresentacao.Avalonia.Comum;
using Solribex.Apresentacao.Avalonia.PopUp.DialogHostComp.Models;

namespace Solribex.Apresentacao.Avalonia.PopUp.DialogHostComp
{
    /// <summary>
    /// Mostra um diálogo dentro da própria árvore (não é janela nem Popup), por isso as vinculações do conteúdo
    /// (ElementName, ancestrais) alcançam a vista à volta. Fechado fica invisível.
    /// O que mostra quando aberto: o popup feito por <see cref="Show"/>, senão <see cref="DialogContentTemplate"/>
    /// (construído de novo a cada abertura), senão o seu Content.
    /// </summary>
    public class DialogHost : ContentControl
    {
        private static readonly List<DialogHost> Registados = new();

        private static readonly IBrush FundoPopup = new SolidColorBrush(Color.Parse("#FF101010"));
        private static readonly IBrush CorDestaque = new SolidColorBrush(Color.Parse("#FF43B6DB"));
        private static readonly IBrush Escurecido = new SolidColorBrush(Color.Parse("#99000000"));

        public static readonly StyledProperty<string?> IdentifierProperty =
            AvaloniaProperty.Register<DialogHost, string?>(nameof(Identifier));
        public static readonly StyledProperty<bool> IsOpenProperty =
            AvaloniaProperty.Register<DialogHost, bool>(nameof(IsOpen), defaultBindingMode: BindingMode.TwoWay);
        public static readonly StyledProperty<IDataTemplate?> DialogContentTemplateProperty =
            AvaloniaProperty.Register<DialogHost, IDataTemplate?>(nameof(DialogContentTemplate));

        private readonly PortaConteudo apresentadorProprio = new();
        private readonly PortaConteudo apresentadorDialogo = new() { Name = "ApresentadorDialogo" };
        private Control? dialogoMostrado;

        // Escurece (e bloqueia os toques) à volta do diálogo: margem negativa para cobrir a vista, não só o diálogo.
        private readonly Border fundo = new() { Name = "FundoEscurecido", Background = Escurecido, Margin = new Thickness(-4000) };

        private TaskCompletionSource<object?>? pendente;
        private object? resposta;
        private Control? popupGerado;

        public DialogHost()
        {
            IsVisible = false;

            var raiz = new Panel
            {
                Children =
                {
                    fundo,
                    apresentadorProprio,
                    apresentadorDialogo
                }
            };
            // Sem template: a árvore é montada aqui e nenhum tema (nem o do tipo base) a substitui.
            Template = null;
            LogicalChildren.Add(raiz);
            VisualChildren.Add(raiz);

            OpenDialogCommand = new ComandoSimples(_ => SetCurrentValue(IsOpenProperty, true));
            CloseDialogCommand = new ComandoSimples(Fechar);
        }

        public string? Identifier { get => GetValue(IdentifierProperty); set => SetValue(IdentifierProperty, value); }
        public bool IsOpen { get => GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }
        public IDataTemplate? DialogContentTemplate { get => GetValue(DialogContentTemplateProperty); set => SetValue(DialogContentTemplateProperty, value); }

        /// <summary>Abre o diálogo (sem tarefa pendente).</summary>
        public ICommand OpenDialogCommand { get; }

        /// <summary>Fecha o diálogo; o parâmetro é a resposta dada a quem esperava por <see cref="Show"/>.</summary>
        public ICommand CloseDialogCommand { get; }

        /// <summary>
        /// Abre o DialogHost ligado à árvore visual com este identificador e devolve a resposta quando fechar:
        /// "Yes"/"No" (<see cref="DialogType.ConfirmationPopup"/>), "Ok" (<see cref="DialogType.Popup"/>,
        /// <see cref="DialogType.ErrorPopup"/>), ou o parâmetro de <see cref="CloseDialogCommand"/> (<see cref="DialogType.CustomPopup"/>).
        /// Sem DialogHost com esse identificador devolve null de imediato.
        /// </summary>
        public static Task<object?> Show(DialogType tipo, PopupConfigParams parametros, string identificador,
            EventHandler<DialogOpenedEventArgs>? aoAbrir = null)
        {
            for (var i = Registados.Count - 1; i >= 0; i--)
            {
                if (Registados[i].Identifier == identificador)
                    return Registados[i].Abrir(tipo, parametros ?? new PopupConfigParams(), aoAbrir);
            }

            return Task.FromResult<object?>(null);
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);

            if (change.Property == ContentProperty)
            {
                apresentadorProprio.Mostrar(Content);
            }
            else if (change.Property == IsOpenProperty)
            {
                if (IsOpen)
                    Mostrar();
                else
                    Esconder();
            }
        }

        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnAttachedToVisualTree(e);
            if (!Registados.Contains(this))
                Registados.Add(this);
        }

        protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnDetachedFromVisualTree(e);
            Registados.Remove(this);
            Fechar(null);
        }

        private Task<object?> Abrir(DialogType tipo, PopupConfigParams parametros, EventHandler<DialogOpenedEventArgs>? aoAbrir)
        {
            if (IsOpen)
                Fechar(null);

            var tarefa = new TaskCompletionSource<object?>(TaskCreationOptions.RunContinuationsAsynchronously);
            popupGerado = tipo == DialogType.CustomPopup ? null : CriarPopup(tipo, parametros);
            pendente = tarefa;
            SetCurrentValue(IsOpenProperty, true);

            aoAbrir?.Invoke(this, new DialogOpenedEventArgs());
            return tarefa.Task;
        }

        private void Fechar(object? valor)
        {
            resposta = valor;
            if (IsOpen)
                SetCurrentValue(IsOpenProperty, false);
            else
                Esconder();
        }

        private void Mostrar()
        {
            var dialogo = popupGerado ?? DialogContentTemplate?.Build(DataContext);
            TrocarDialogo(dialogo);
            apresentadorProprio.IsVisible = dialogo is null;
            // Sem nada para mostrar, não escurece nem bloqueia a vista.
            fundo.IsVisible = dialogo is not null || Content is not null;
            IsVisible = true;
        }

        private void Esconder()
        {
            IsVisible = false;
            TrocarDialogo(null);
            apresentadorProprio.IsVisible = true;
            popupGerado = null;

            var tarefa = pendente;
            var valor = resposta;
            pendente = null;
            resposta = null;
            tarefa?.TrySetResult(valor);
        }

        // O diálogo mostrado é filho lógico deste DialogHost (herda o DataContext, alcança a vista por ElementName).
        private void TrocarDialogo(Control? dialogo)
        {
            if (dialogoMostrado is not null)
                LogicalChildren.Remove(dialogoMostrado);

            dialogoMostrado = dialogo;

            if (dialogo is not null)
                LogicalChildren.Add(dialogo);

            apresentadorDialogo.Mostrar(dialogo);
        }

        private Control CriarPopup(DialogType tipo, PopupConfigParams p)
        {
            var titulo = new TextBlock
            {
                Name = "TituloPopup",
                Text = p.TitleText,
                FontSize = p.TitleTextFontSize,
                FontWeight = FontWeight.Bold,
                Foreground = p.TitleTextForeground ?? Brushes.White,
                TextWrapping = TextWrapping.Wrap,
                TextAlignment = TextAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center
            };
            var texto = new TextBlock
            {
                Name = "TextoPopup",
                Text = p.ContentText,
                FontSize = p.ContentTextFontSize,
                Foreground = p.ContentTextForeground ?? Brushes.White,
                TextWrapping = TextWrapping.Wrap,
                TextAlignment = TextAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 8),
                [Grid.RowProperty] = 1
            };
            var botoes = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Spacing = 24,
                HorizontalAlignment = HorizontalAlignment.Center,
                [Grid.RowProperty] = 2
            };

            if (tipo == DialogType.ConfirmationPopup)
            {
                botoes.Children.Add(CriarBotao("BotaoSim", p.YesButtonText ?? "Sim", "Yes", p, true));
                botoes.Children.Add(CriarBotao("BotaoNao", p.NoButtonText ?? "Não", "No", p, false));
            }
            else
            {
                botoes.Children.Add(CriarBotao("BotaoOk", p.OkButtonText ?? "OK", "Ok", p, true));
            }

            return new Border
            {
                Name = "BordaPopup",
                Width = p.BorderWidth > 0 ? p.BorderWidth : double.NaN,
                Height = p.BorderHeight > 0 ? p.BorderHeight : double.NaN,
                CornerRadius = p.BorderCornerRadius,
                Background = FundoPopup,
                BorderBrush = CorDestaque,
                BorderThickness = new Thickness(2),
                Padding = new Thickness(24, 16),
                Child = new Grid
                {
                    RowDefinitions = new RowDefinitions("Auto,*,Auto"),
                    Children = { titulo, texto, botoes }
                }
            };
        }

        private Button CriarBotao(string nome, string texto, string valorResposta, PopupConfigParams p, bool principal)
        {
            var fundo = principal ? CorDestaque : Brushes.Transparent;
            var frente = principal ? Brushes.Black : CorDestaque;

            var botao = new Button
            {
                Name = nome,
                Width = p.ButtonWidth > 0 ? p.ButtonWidth : double.NaN,
                Height = p.ButtonHeight > 0 ? p.ButtonHeight : double.NaN,
                FontSize = p.ButtonTextFontSize,
                Background = fundo,
                Foreground = frente,
                BorderBrush = CorDestaque,
                BorderThickness = new Thickness(2),
                CornerRadius = new CornerRadius(100),
                HorizontalContentAlignment = HorizontalAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center,
                Content = texto
            };
            botao.Resources["ButtonBackgroundPointerOver"] = fundo;
            botao.Resources["ButtonForegroundPointerOver"] = frente;
            botao.Resources["ButtonBorderBrushPointerOver"] = CorDestaque;
            botao.Click += (_, _) => Fechar(valorResposta);
            return botao;
        }
    }
}
