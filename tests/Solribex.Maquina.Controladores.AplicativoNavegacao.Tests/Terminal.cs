using System;
using System.IO;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Input;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using Microsoft.Extensions.DependencyInjection;
using Solribex.Maquina.Controladores.AplicativoNavegacao;
using Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao;
using Solribex.Maquina.Controladores.ControladorNavegacao.Dispositivo;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Controladores;

[assembly: AvaloniaTestApplication(typeof(Solribex.Maquina.Controladores.AplicativoNavegacao.Tests.Terminal))]

namespace Solribex.Maquina.Controladores.AplicativoNavegacao.Tests
{
    /// <summary>O programa montado como a partida o monta, numa janela headless, com amostras dadas pelo teste.</summary>
    public sealed class Terminal
    {
        public static readonly DateTime Inicio = new(2026, 12, 10, 8, 0, 0);
        private const double GrausPorMetro = 1 / 111319.490793;

        public Terminal(TelaAplicativo tela = TelaAplicativo.Guia, Action<IServiceCollection>? substituir = null)
        {
            ArquivoLog = Path.Combine(Path.GetTempPath(), $"navegacao-{Guid.NewGuid():N}", "navegacao.log");
            Directory.CreateDirectory(Path.GetDirectoryName(ArquivoLog)!);
            Provedor = Composicao.Criar(new ModeloConfiguracaoAplicativoNavegacao { TelaInicial = tela, ArquivoLog = ArquivoLog }, substituir);
            Janela = Composicao.Iniciar(Provedor);
            Janela.Show();
            Processar();
        }

        public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<App>().UseHeadless(new AvaloniaHeadlessPlatformOptions());

        public ServiceProvider Provedor { get; }
        public Window Janela { get; }
        public string ArquivoLog { get; }
        public ModeloControladorVeiculoGenerico Controlador => Provedor.GetRequiredService<ModeloControladorVeiculoGenerico>();
        public NavegadorTelas Navegador => Provedor.GetRequiredService<NavegadorTelas>();
        public Control Tela => Navegador.TelaAtual!;
        public object Modelo => Tela.DataContext!;

        /// <summary>Uma amostra do dispositivo na posição (metros a leste e ao norte da origem).</summary>
        public void Amostra(int segundo, double leste, double norte, double kmH = 8, double rumo = 0, string secoes = "11111",
            AlarmeDispositivo? alarme = null)
        {
            Controlador.ProcessarAmostra(new AmostraDispositivo(Inicio.AddSeconds(segundo), norte * GrausPorMetro, leste * GrausPorMetro,
                kmH, rumo, secoes.Select(c => c == '1').ToList(), alarme));
            Processar();
        }

        public void Processar()
        {
            Dispatcher.UIThread.RunJobs();
            Janela.UpdateLayout();
            Dispatcher.UIThread.RunJobs();
        }

        public T Achar<T>(string nome) where T : Control =>
            Janela.GetLogicalDescendants().OfType<T>().Concat(Janela.GetVisualDescendantsOf<T>()).First(c => c.Name == nome);

        public void Clicar(Control controle)
        {
            Processar();
            var centro = controle.TranslatePoint(new Point(controle.Bounds.Width / 2, controle.Bounds.Height / 2), Janela)!.Value;
            Janela.MouseDown(centro, MouseButton.Left);
            Janela.MouseUp(centro, MouseButton.Left);
            Processar();
        }

        public void Clicar(string nome) => Clicar(Achar<Control>(nome));
    }

    internal static class Visuais
    {
        public static System.Collections.Generic.IEnumerable<T> GetVisualDescendantsOf<T>(this Visual raiz) =>
            Avalonia.VisualTree.VisualExtensions.GetVisualDescendants(raiz).OfType<T>();
    }
}
