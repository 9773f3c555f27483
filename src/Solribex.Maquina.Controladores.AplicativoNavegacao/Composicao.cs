/*
 * Builds the dependency container, opens the main window and then switches screens inside it.
 * Criar registers services, lets a caller replace registrations, and publishes the built provider
 * to ServiceProviderCore and the navigation platform. Iniciar gives the window to NavegadorTelas,
 * starts telemetry playback when the file exists and opens the initial screen. NavegadorTelas
 * keeps a stack of views, builds each view from the container with a fresh presentation model, and
 * disposes the model of the view it leaves; going back from the last screen stops the device and
 * closes the window.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Platform.Storage;
using Microsoft.Extensions.DependencyInjection;
using Solribex.Framework.Infraestrutura;
using Solribex.Infraestrutura.Dependency;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioControlador.ModuloNavegacao.TiposControlador;
using Solribex.Maquina.Controladores.AplicativoNavegacao.Apresentacao;
using Solribex.Maquina.Controladores.AplicativoNavegacao.Apresentacao.Dados;
using Solribex.Maquina.Controladores.AplicativoNavegacao.Apresentacao.Dados.MapaTrabalho;
using Solribex.Maquina.Controladores.AplicativoNavegacao.Apresentacao.DependencyInversion;
using Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao;
using Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Dados;
using Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Dados.MapaTrabalho;
using Solribex.Maquina.Controladores.ControladorNavegacao.Dispositivo;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Controladores;

namespace Solribex.Maquina.Controladores.AplicativoNavegacao
{
    /// <summary>Monta o container do aplicativo e abre a janela na tela inicial.</summary>
    public static class Composicao
    {
        public static ServiceProvider Criar(ModeloConfiguracaoAplicativoNavegacao configuracao, Action<IServiceCollection>? substituir = null)
        {
            var servicos = new ServiceCollection();
            // Added first, so the later registrations and the substituir callback take precedence
            // when a single service is resolved.
            new VeiculoAplicativoApresentacaoContainerRegistrations().Registrar(servicos);
            servicos.AddSingleton(configuracao);
            servicos.AddSingleton<ModeloControladorVeiculoGenerico>();
            servicos.AddSingleton<DispositivoControladorNavegacao>();
            servicos.AddSingleton<NavegadorTelas>();
            // Resolves to the same NavegadorTelas singleton, so the interface and the concrete
            // type share one stack and one window.
            servicos.AddSingleton<INavegacaoTelas>(sp => sp.GetRequiredService<NavegadorTelas>());
            servicos.AddSingleton<ISeletorArquivo, SeletorArquivoAvalonia>();
            // Each resolution creates a new file logger that the caller disposes, as Iniciar does.
            servicos.AddTransient<ILogger>(_ => new LoggerArquivo(configuracao.ArquivoLog));
            // Runs after the defaults, so a caller can replace any of them before the provider is
            // built.
            substituir?.Invoke(servicos);
            var provedor = servicos.BuildServiceProvider();
            // The provider is published before returning, so code reaching services through
            // ServiceProviderCore or the navigation port uses this provider.
            ServiceProviderCore.Inicializar(provedor);
            NavegacaoPlataforma.ObtenhaInstancia().RegistrePortaPadrao(provedor.GetRequiredService<NavegadorTelas>());
            return provedor;
        }

        public static Window Iniciar(IServiceProvider provedor)
        {
            var configuracao = provedor.GetRequiredService<ModeloConfiguracaoAplicativoNavegacao>();
            var janela = new Window { Title = "Solribex - Navegação", Width = 1280, Height = 800, Background = Avalonia.Media.Brushes.Black };
            var navegador = provedor.GetRequiredService<NavegadorTelas>();
            // Must be set before Abrir; otherwise the first view is pushed but never shown as
            // window content.
            navegador.Janela = janela;
            // When the telemetry file is missing, playback is not started and the screens open
            // without samples.
            if (File.Exists(configuracao.ArquivoTelemetria))
                provedor.GetRequiredService<DispositivoControladorNavegacao>().Iniciar(configuracao.ArquivoTelemetria, configuracao.IntervaloAmostras);
            // The initial screen always receives the Guia type, which only models flagged ComTipo
            // use.
            navegador.Abrir(configuracao.TelaInicial, IdentidadeTipoControladorNavegacao.Guia);
            // Disposed when this method returns.
            using var logger = provedor.GetRequiredService<ILogger>();
            logger.Informacao($"Iniciado na tela {configuracao.TelaInicial}, telemetria {configuracao.ArquivoTelemetria}");
            return janela;
        }
    }

    /// <summary>Mostra uma tela de cada vez na janela; voltar da primeira encerra o programa.</summary>
    public sealed class NavegadorTelas : INavegacaoTelas, IPortaNavegacao
    {
        /// <summary>
        /// ComTipo marks models whose constructor takes the controller type; only those receive the
        /// tipo argument.
        /// </summary>
        private static readonly Dictionary<TelaAplicativo, (Type Vista, Type Modelo, bool ComTipo)> Telas = new()
        {
            [TelaAplicativo.Guia] = (typeof(ApresentacaoConfiguracaoVeiculoGuia), typeof(ModeloApresentacaoConfiguracaoVeiculoGuia), false),
            [TelaAplicativo.PilotoHidraulico] = (typeof(ApresentacaoConfiguracaoVeiculoPilotoHidraulico), typeof(ModeloApresentacaoConfiguracaoVeiculoPilotoHidraulico), false),
            [TelaAplicativo.PilotoEletrico] = (typeof(ApresentacaoConfiguracaoVeiculoPilotoEletrico), typeof(ModeloApresentacaoConfiguracaoVeiculoPilotoEletrico), false),
            [TelaAplicativo.ListaDeAlarmes] = (typeof(ApresentacaoListaDeAlarmes), typeof(ModeloApresentacaoListaDeAlarmes), true),
            [TelaAplicativo.MapaTrabalho] = (typeof(ApresentacaoMapaTrabalho), typeof(ModeloApresentacaoMapaTrabalho), true),
            [TelaAplicativo.RelatorioVeiculo] = (typeof(ApresentacaoRelatorioVeiculo), typeof(ModeloApresentacaoRelatorioVeiculo), true),
        };

        private readonly IServiceProvider provedor;
        /// <summary>
        /// Views in opening order; the top one is the view shown.
        /// </summary>
        private readonly Stack<Control> pilha = new();

        public NavegadorTelas(IServiceProvider provedor) => this.provedor = provedor;

        public ContentControl? Janela { get; set; }

        public void Abrir(TelaAplicativo tela, IdentidadeTipoControladorNavegacao tipo)
        {
            var (tipoVista, tipoModelo, comTipo) = Telas[tela];
            // Each screen gets a fresh model, and ActivatorUtilities fills its remaining
            // constructor parameters from the container.
            var vista = (Control)provedor.GetRequiredService(tipoVista);
            vista.DataContext = comTipo
                ? ActivatorUtilities.CreateInstance(provedor, tipoModelo, tipo)
                : ActivatorUtilities.CreateInstance(provedor, tipoModelo);
            pilha.Push(vista);
            if (Janela is not null) Janela.Content = vista;
        }

        public void Voltar()
        {
            // A tela que sai deixa de acompanhar o controlador.
            if (pilha.Count > 0) (pilha.Pop().DataContext as IDisposable)?.Dispose();
            // Going back from the only screen stops the device and closes the window. Otherwise
            // the previous view is shown again, and its model was kept alive while it sat under
            // the stack.
            if (pilha.Count == 0) EncerreProcessosNavegação();
            else if (Janela is not null) Janela.Content = pilha.Peek();
        }

        public void EncerreProcessosNavegação()
        {
            // Playback is stopped before the window closes.
            provedor.GetRequiredService<DispositivoControladorNavegacao>().Parar();
            (Janela as Window)?.Close();
        }
    }

    /// <summary>Escolhe um arquivo pelo seletor do sistema da janela.</summary>
    public sealed class SeletorArquivoAvalonia : ISeletorArquivo
    {
        private readonly NavegadorTelas navegador;

        public SeletorArquivoAvalonia(NavegadorTelas navegador) => this.navegador = navegador;

        public async Task<string?> SelecionarArquivoAsync(string titulo)
        {
            // Without a window or a storage provider that can open files, returns null as if
            // nothing was chosen.
            var armazenamento = TopLevel.GetTopLevel(navegador.Janela)?.StorageProvider;
            if (armazenamento is null || !armazenamento.CanOpen) return null;
            var arquivos = await armazenamento.OpenFilePickerAsync(new FilePickerOpenOptions { Title = titulo, AllowMultiple = false });
            // Only the first chosen file counts; TryGetLocalPath yields null for an item without a
            // local path.
            return arquivos.FirstOrDefault()?.TryGetLocalPath();
        }
    }
}
