/*
 * Code-behind for an Avalonia control that shows a 3D map with expanders and buttons, forwarding
 * user input to the view model in Modelo and keeping some UI state in step. A map tap is projected
 * onto the map surface, turned into geographic coordinates and handed to the model. Opening
 * certain expanders closes others. The exit button reuses the fatal-error dialog: it writes the
 * dialog texts and release action into the model and opens the DialogHost named "PopupErro", whose
 * release action flushes logs and shuts down the navigation processes.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Markup.Xaml;
using Solribex.Apresentacao.Avalonia;
using Solribex.Apresentacao.Avalonia.PopUp.DialogHostComp;
using Solribex.Apresentacao.Mapa3DLight.Avalonia;
using Solribex.Framework.Infraestrutura;
using Solribex.Infraestrutura.Dependency;
using Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao;
using Solribex.Maquina.Controladores.ControladorNavegacao.Apresentacao;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Controladores;
using Solribex.Mapa.Mensagens.Mapas.Dados;

namespace Solribex.Maquina.Controladores.AplicativoNavegacao.Apresentacao
{
    public partial class ApresentacaoConfiguracaoVeiculoGuia : Solribex.Apresentacao.Avalonia.Preview.UserControl<ModeloApresentacaoConfiguracaoVeiculoGuia, Void, Void>, INotifyPropertyChanged
    {
        /// <summary>
        /// Bindable flag for showing the right-hand menu; as a StyledProperty it defaults to false
        /// until set or bound.
        /// </summary>
        public static readonly StyledProperty<bool> MenuDireitaVisivelProperty =
            AvaloniaProperty.Register<ApresentacaoConfiguracaoVeiculoGuia, bool>(nameof(MenuDireitaVisivel));

        public ApresentacaoConfiguracaoVeiculoGuia()
        {
            // The template is registered before InitializeComponent so that markup referring to
            // this resource key during load can resolve it; it ignores its arguments and builds
            // fresh content on each use.
            Resources["PopUpImportarArquivos"] = new Avalonia.Controls.Templates.FuncDataTemplate<object>((_, _) => CriarConteudoImportarArquivos());
            InitializeComponent();
        }

        public bool MenuDireitaVisivel
        {
            get => GetValue(MenuDireitaVisivelProperty);
            set => SetValue(MenuDireitaVisivelProperty, value);
        }

        protected override void OnApresentacaoLocalizada()
        {
            base.OnApresentacaoLocalizada();

            // Feedback is switched on only after the base handling for the located presentation
            // has run.
            Mapa3DLightComponent.HabilitarRealimentacao = true;
        }

        public void Mapa3DLightComponent_OnTapped(object sender, TappedEventArgs sinal)
        {
            // Taps that originate on anything other than the map control itself are ignored.
            if (sinal.Source is not Mapa3DLightComponent mapa)
                return;

            var pontoClicado = sinal.GetPosition(mapa);

            // The tap position is relative to the map control, and the two constant values are
            // passed as the viewport dimensions.
            var pontoNoMapa = Mapa3DLightComponent.RetornarPontoDaSuperficieDoMapa(
                pontoClicado.X,
                pontoClicado.Y,
                1280,
                800);

            // If projection fails or returns no point, the tap is dropped and the model is not
            // notified.
            if (!pontoNoMapa.Sucesso || pontoNoMapa.Resultado is null)
                return;

            // Dividing the surface point by the WGS84 world measures gives a value with Longitude
            // and Latitude, passed to the model in that order.
            var pontoGeografico =
                pontoNoMapa.Resultado / Datum.Wgs84.MedidasMundial;

            Modelo?.EventoMapaClicked(pontoGeografico.Longitude, pontoGeografico.Latitude);
        }

        public void PanelTempos_OnExpanded(object sender, RoutedEventArgs e)
        {
            Modelo?.EventoExpanderPainelTemposAberto();

            // Opening the times panel closes the views menu; the upper-left expander is left as it
            // is.
            MenuVistaExpander.IsExpanded = false;
        }

        public void MenuVistaExpander_OnExpanded(object sender, EventArgs e)
        {
            Modelo?.EventoExpanderMenuVistasAberto();

            // Opening the views menu closes only the upper-left expander, not the times panel.
            ExpanderSupEsquerdo.IsExpanded = false;
        }

        public void ExpanderSupEsquerdo_OnExpanded(object sender, EventArgs e)
        {
            Modelo?.EventoExpanderMenuControlesAberto();

            // Opening the upper-left controls expander closes both other expanders.
            PanelTempos.IsExpanded = false;
            MenuVistaExpander.IsExpanded = false;
        }

        public void ZoomIn_OnClick(object sender, RoutedEventArgs e)
        {
            Modelo?.EventoAumentarZoomMapaClicked();
        }

        public void ZoomOut_OnClick(object sender, RoutedEventArgs e)
        {
            Modelo?.EventoDiminuirZoomMapaClicked();
        }

        public void Perspectiva_OnClick(object sender, RoutedEventArgs e)
        {
            Modelo?.EventoPerspectivaClicked();
        }

        public void BotaoNavigationMode_OnClick(object sender, RoutedEventArgs e)
        {
            Modelo?.EventoBotaoModoNavegaçãoClicked();

            // The camera animation is reloaded only when the model holds a navigation
            // configuration.
            if (Modelo?.ModeloConfiguracaoAplicativoNavegacao is not null)
            {
                VisualizacaoMapa3DLight.RecarregarAnimacaoCamera();
            }
        }

        public void BarraDireita_OnRealinharShown(object sender, RoutedEventArgs e)
        {
            Modelo?.RealinharOnShow.ObtenhaInstancia().Execute();
        }

        public void SairAplicacao_Clicked(object? sender, RoutedEventArgs eventoRoteado)
        {
            // The exit confirmation uses the fatal-error dialog, with Sim as the release button
            // and Nao as cancel.
            ExibirDialogoErroFatal(
                tituloJanelaDialogoErroFatal: StringsNavegacao.DesejaSairDoAplicativoTitulo,
                mensagemJanelaDialogoErroFatal: StringsNavegacao.DesejaSairDoAplicativo,
                textoBotaoLiberarErroFatal: StringsNavegacao.Sim,
                textoBotaoCancelar: StringsNavegacao.Nao,
                acaoAoLiberar: async () =>
                {
                    try
                    {
                        using var logger = ServiceProviderCore.ServiceProvider.GetService<ILogger>();
                        // A missing logger counts as a failed flush, so the early shutdown and
                        // delay are skipped.
                        var mensagemEnviadaEFechamentoExecutado = logger is not null && await logger.FecharEEnviarLogsAsync();

                        if (mensagemEnviadaEFechamentoExecutado)
                        {
                            var porta = NavegacaoPlataforma.ObtenhaInstancia().ObtenhaPortaPadrao();

                            porta?.EncerreProcessosNavegação();

                            // Waits two seconds after requesting shutdown before the finally block
                            // runs.
                            await Task.Delay(2000);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A new logger is resolved because the one from the try block is out of
                        // scope here.
                        using var logger = ServiceProviderCore.ServiceProvider.GetService<ILogger>();
                        logger?.Erro(ex);
                    }
                    finally
                    {
                        // Runs on every outcome, so on the successful path shutdown is requested a
                        // second time.
                        NavegacaoPlataforma
                            .ObtenhaInstancia()
                            .ObtenhaPortaPadrao()?
                            .EncerreProcessosNavegação();
                    }
                },
                ocultarBotaoCancelar: false);
        }

        private void ExibirDialogoErroFatal(
            string? tituloJanelaDialogoErroFatal,
            string? mensagemJanelaDialogoErroFatal,
            string? textoBotaoLiberarErroFatal,
            Func<Task>? acaoAoLiberar,
            bool ocultarBotaoCancelar,
            string? textoBotaoCancelar = null)
        {
            // Without a model, nothing is stored and no dialog is opened.
            if (Modelo is null) return;

            Modelo.TituloJanelaDialogAlertaProcesso = tituloJanelaDialogoErroFatal;
            Modelo.ConteudoJanelaDialogAlertaProcesso = mensagemJanelaDialogoErroFatal;
            Modelo.LiberarDialogoErroFatalTexto = textoBotaoLiberarErroFatal;
            Modelo.AcaoAosLiberarDialogoErroFatal = acaoAoLiberar;
            Modelo.OcultarBotaoCancelarDialogoErroFatal = ocultarBotaoCancelar;
            Modelo.LiberarDialogoErroFatalCancelarTexto = textoBotaoCancelar;

            // Looks through the logical descendants for the dialog host; if none is found, the
            // model fields stay set but nothing appears.
            var popupErro = this.GetLogicalDescendants()
                .OfType<DialogHost>()
                .FirstOrDefault(dialogo => dialogo.Identifier == "PopupErro");

            if (popupErro is not null)
                popupErro.IsOpen = true;
        }
    }
}
