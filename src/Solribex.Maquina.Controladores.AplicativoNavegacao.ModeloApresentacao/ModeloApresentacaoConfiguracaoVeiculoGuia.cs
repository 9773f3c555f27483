/*
 * Holds the view-model state of the guide screen. It forwards screen events and commands to one
 * ModeloControladorVeiculoGenerico and to an optional map. Two helpers share that same controller:
 * RealinharOnShow, which realigns the current line, and ImportarArquivos, which holds the file
 * choices and the commands that the import pop-up binds to. The constructor subscribes to the
 * controller's Atualizado event so that the map is redrawn on each update. Dispose removes that
 * handler, so it must be called when the screen is discarded, or the controller keeps this model
 * alive and keeps drawing.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Solribex.Apresentacao.Mapa3DLight.Avalonia;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioControlador.ModuloNavegacao.TiposControlador;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Controladores;
using Solribex.Presentation.View;

namespace Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao
{
    /// <summary>
    /// Nenhum is the enum's default value, so a new model starts with no panel recorded as open.
    /// </summary>
    public enum PainelGuia
    {
        Nenhum,
        Controles,
        Tempos,
        Vistas
    }

    public sealed class ModeloApresentacaoConfiguracaoVeiculoGuia : ModeloObservavel, IDisposable
    {
        /// <summary>
        /// Stays null until the view assigns Mapa. Every map action below uses ?., so it does
        /// nothing while no map is set.
        /// </summary>
        private IMapa? mapa;
        private PainelGuia painelAberto;
        private string? tituloJanelaDialogAlertaProcesso, conteudoJanelaDialogAlertaProcesso;
        private string? liberarDialogoErroFatalTexto, liberarDialogoErroFatalCancelarTexto;
        private bool ocultarBotaoCancelarDialogoErroFatal;

        public ModeloApresentacaoConfiguracaoVeiculoGuia(ModeloControladorVeiculoGenerico modeloControladorVeiculo,
            ModeloConfiguracaoAplicativoNavegacao configuracao, INavegacaoTelas navegacao, ISeletorArquivo seletorArquivo)
        {
            ModeloControladorVeiculo = modeloControladorVeiculo;
            ModeloConfiguracaoAplicativoNavegacao = configuracao;
            RealinharOnShow = new RealinharOnShow(modeloControladorVeiculo);
            ImportarArquivos = new ImportarArquivos(modeloControladorVeiculo, seletorArquivo);
            // Opens the alarm list screen for the guide controller type.
            ComandoNotificacoes = new SynchronizedCommand(() => navegacao.Abrir(TelaAplicativo.ListaDeAlarmes, IdentidadeTipoControladorNavegacao.Guia));
            // The command parameter is used only when it is a Secao. Null or any other value is
            // ignored.
            ComandoSecoes = new SynchronizedCommand(secao => { if (secao is Secao s) modeloControladorVeiculo.AlternarSecao(s); });
            ComandoSecoesAutomaticas = new SynchronizedCommand(modeloControladorVeiculo.AlternarSecoesAutomaticas);
            ComandoEngatar = new SynchronizedCommand(modeloControladorVeiculo.AlternarEngate);
            // AcaoAosLiberarDialogoErroFatal is read each time the command runs, so it can be
            // assigned after construction. While it is null, the command yields Task.CompletedTask
            // and does nothing.
            ComandoLiberarDialogoErroFatal = new SynchronizedCommand(() => AcaoAosLiberarDialogoErroFatal?.Invoke() ?? Task.CompletedTask);
            // This handler is the one that Dispose detaches.
            modeloControladorVeiculo.Atualizado += AoAtualizar;
        }

        public ModeloControladorVeiculoGenerico ModeloControladorVeiculo { get; }

        public ModeloConfiguracaoAplicativoNavegacao? ModeloConfiguracaoAplicativoNavegacao { get; }

        public RealinharOnShow RealinharOnShow { get; }

        public ImportarArquivos ImportarArquivos { get; }

        public IMapa? Mapa
        {
            get => mapa;
            // On each assignment, the new map receives the controller's current navigation mode
            // first and is then drawn with the controller's state. Assigning null skips the mode
            // call but still passes null to DesenharNoMapa.
            set
            {
                mapa = value;
                mapa?.DefinirModoNavegacao(ModeloControladorVeiculo.ModoNavegacao);
                ModeloControladorVeiculo.DesenharNoMapa(mapa);
            }
        }

        /// <summary>
        /// Only detaches the update handler. The map and the helper objects are left as they are.
        /// </summary>
        public void Dispose() => ModeloControladorVeiculo.Atualizado -= AoAtualizar;

        /// <summary>
        /// Runs on every controller update and draws on whatever map is current at that moment,
        /// including null.
        /// </summary>
        private void AoAtualizar(object? sender, EventArgs e) => ModeloControladorVeiculo.DesenharNoMapa(Mapa);

        /// <summary>O painel expansível aberto: um de cada vez.</summary>
        public PainelGuia PainelAberto { get => painelAberto; private set => Definir(ref painelAberto, value); }

        public ICommand ComandoNotificacoes { get; }
        public ICommand ComandoSecoes { get; }
        public ICommand ComandoSecoesAutomaticas { get; }
        public ICommand ComandoEngatar { get; }

        #region Diálogo de erro fatal
        public ICommand ComandoLiberarDialogoErroFatal { get; }
        public Func<Task>? AcaoAosLiberarDialogoErroFatal { get; set; }
        public string? TituloJanelaDialogAlertaProcesso { get => tituloJanelaDialogAlertaProcesso; set => Definir(ref tituloJanelaDialogAlertaProcesso, value); }
        public string? ConteudoJanelaDialogAlertaProcesso { get => conteudoJanelaDialogAlertaProcesso; set => Definir(ref conteudoJanelaDialogAlertaProcesso, value); }
        public string? LiberarDialogoErroFatalTexto { get => liberarDialogoErroFatalTexto; set => Definir(ref liberarDialogoErroFatalTexto, value); }
        public string? LiberarDialogoErroFatalCancelarTexto { get => liberarDialogoErroFatalCancelarTexto; set => Definir(ref liberarDialogoErroFatalCancelarTexto, value); }
        public bool OcultarBotaoCancelarDialogoErroFatal { get => ocultarBotaoCancelarDialogoErroFatal; set => Definir(ref ocultarBotaoCancelarDialogoErroFatal, value); }
        #endregion

        #region Eventos da tela
        /// <summary>
        /// The click position is passed on in longitude-then-latitude order.
        /// </summary>
        public void EventoMapaClicked(double longitude, double latitude) =>
            ModeloControladorVeiculo.EnviarComandoNavegacao(longitude, latitude);

        /// <summary>
        /// Opening any expander replaces the recorded panel, so only the last one opened is held in
        /// PainelAberto.
        /// </summary>
        public void EventoExpanderPainelTemposAberto() => PainelAberto = PainelGuia.Tempos;

        public void EventoExpanderMenuVistasAberto() => PainelAberto = PainelGuia.Vistas;

        public void EventoExpanderMenuControlesAberto() => PainelAberto = PainelGuia.Controles;

        /// <summary>
        /// Like the two methods below, this does nothing while no map is set.
        /// </summary>
        public void EventoAumentarZoomMapaClicked() => Mapa?.AumentarZoom();

        public void EventoDiminuirZoomMapaClicked() => Mapa?.DiminuirZoom();

        public void EventoPerspectivaClicked() => Mapa?.AlternarPerspectiva();

        /// <summary>
        /// The flag is toggled on the controller first and then read back, so the map receives the
        /// new value. For example, false becomes true, and true is sent to the map.
        /// </summary>
        public void EventoBotaoModoNavegaçãoClicked()
        {
            ModeloControladorVeiculo.ModoNavegacao = !ModeloControladorVeiculo.ModoNavegacao;
            Mapa?.DefinirModoNavegacao(ModeloControladorVeiculo.ModoNavegacao);
        }
        #endregion
    }

    /// <summary>Ao exibir o menu de realinhamento, realinha a linha atual pela posição do veículo.</summary>
    public sealed class RealinharOnShow
    {
        private readonly ModeloControladorVeiculoGenerico controlador;

        public RealinharOnShow(ModeloControladorVeiculoGenerico controlador) => this.controlador = controlador;

        public RealinharOnShow ObtenhaInstancia() => this;

        /// <summary>
        /// Delegates to the controller's RealinharCentro each time it runs.
        /// </summary>
        public void Execute() => controlador.RealinharCentro();
    }

    /// <summary>Escolha e carga do arquivo guia (linhas) e do arquivo de trabalho.</summary>
    public sealed class ImportarArquivos : ModeloObservavel
    {
        private readonly ModeloControladorVeiculoGenerico controlador;
        /// <summary>
        /// arquivoGuia and arquivoTrabalho hold the chosen full paths, and null means no file. The
        /// two name fields hold the text shown to the user: either the file name or, after a load,
        /// the import result.
        /// </summary>
        private string? arquivoGuia, arquivoTrabalho, nomeArquivoGuia, nomeArquivoTrabalho;

        public ImportarArquivos(ModeloControladorVeiculoGenerico controlador, ISeletorArquivo seletor)
        {
            this.controlador = controlador;
            // The picker's result goes straight to DefinirGuia. Cancelling gives null, which
            // clears any file chosen earlier.
            SelecionarArquivoGuiaCommand = new SynchronizedCommand(async () => DefinirGuia(await seletor.SelecionarArquivoAsync(StringsNavegacao.ImportarArquivos)));
            SelecionarArquivoTrabalhoCommand = new SynchronizedCommand(async () => DefinirTrabalho(await seletor.SelecionarArquivoAsync(StringsNavegacao.ImportarArquivos)));
            RemoverArquivoGuiaCommand = new SynchronizedCommand(() => DefinirGuia(null));
            RemoverArquivoTrabalhoCommand = new SynchronizedCommand(() => DefinirTrabalho(null));
            CarregarCommand = new SynchronizedCommand(Carregar);
        }

        public string? NomeArquivoGuia { get => nomeArquivoGuia; private set => Definir(ref nomeArquivoGuia, value); }
        public string? NomeArquivoTrabalho { get => nomeArquivoTrabalho; private set => Definir(ref nomeArquivoTrabalho, value); }
        /// <summary>
        /// These flags are computed from the path fields and raise no change notice of their own.
        /// DefinirGuia and DefinirTrabalho notify for them.
        /// </summary>
        public bool ArquivoGuiaSelecionado => arquivoGuia is not null;
        public bool ArquivoTrabalhoSelecionado => arquivoTrabalho is not null;
        public ICommand SelecionarArquivoGuiaCommand { get; }
        public ICommand SelecionarArquivoTrabalhoCommand { get; }
        public ICommand RemoverArquivoGuiaCommand { get; }
        public ICommand RemoverArquivoTrabalhoCommand { get; }
        public ICommand CarregarCommand { get; }

        /// <summary>
        /// Path.GetFileName(null) returns null, so clearing the path also clears the name unless
        /// nome is given. For example, "/dados/linhas.txt" shows as "linhas.txt". Carregar passes a
        /// message as nome, so the path is cleared while the text stays visible.
        /// </summary>
        private void DefinirGuia(string? caminho, string? nome = null)
        {
            arquivoGuia = caminho;
            NomeArquivoGuia = nome ?? System.IO.Path.GetFileName(caminho);
            // Without this notice, the checked look, the delete button and the Load button's
            // enabled state would not follow the change.
            Notificar(nameof(ArquivoGuiaSelecionado));
        }

        private void DefinirTrabalho(string? caminho, string? nome = null)
        {
            arquivoTrabalho = caminho;
            NomeArquivoTrabalho = nome ?? System.IO.Path.GetFileName(caminho);
            Notificar(nameof(ArquivoTrabalhoSelecionado));
        }

        /// <summary>
        /// Imports the guide file first and then the work file, one after the other, and skips any
        /// file that is null. After each import the path is cleared, so the file counts as no
        /// longer selected, and the result text replaces the name. A failure caught in Importar
        /// still clears the path and lets the second import run. Any other exception stops the
        /// method here and leaves the remaining path as it was.
        /// </summary>
        private async Task Carregar()
        {
            if (arquivoGuia is { } guia)
                DefinirGuia(null, await Importar(() => controlador.ImportarArquivoGuia(guia), "linhas"));
            if (arquivoTrabalho is { } trabalho)
                DefinirTrabalho(null, await Importar(() => controlador.ImportarArquivoTrabalho(trabalho), "amostras"));
        }

        /// <summary>
        /// Formats the count returned by the import. For example, 12 with "linhas" gives "12 linhas
        /// importadas". Only IOException (and its subclasses), FormatException and
        /// UnauthorizedAccessException are turned into an ArquivoInvalido message. Every other
        /// exception reaches the caller.
        /// </summary>
        private static async Task<string> Importar(Func<Task<int>> importacao, string itens)
        {
            try
            {
                return $"{await importacao()} {itens} importadas";
            }
            catch (Exception erro) when (erro is System.IO.IOException or FormatException or UnauthorizedAccessException)
            {
                return $"{StringsNavegacao.ArquivoInvalido}: {erro.Message}";
            }
        }
    }
}
