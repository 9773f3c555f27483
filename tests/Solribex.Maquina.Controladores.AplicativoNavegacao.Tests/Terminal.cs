/*
 * Test harness that builds the application through `Composicao` in a headless Avalonia window.
 * Positions are given in metres east and north of a fixed origin and converted to geographic
 * coordinates. `Amostra` pushes device samples into the shared controller, and `Processar` pumps
 * rendering, layout and dispatcher jobs so each step's effects are visible. Lookups, clicks,
 * visible-text capture, pixel capture and polling with a timeout all go through the same window
 * and must run on the UI thread.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Input;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Threading;
using Microsoft.Extensions.DependencyInjection;
using Solribex.Mapa.Mensagens.Mapas.Dados;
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
        /// <summary>
        /// Sample timestamps are this moment plus the given number of seconds.
        /// </summary>
        public static readonly DateTime Inicio = new(2026, 12, 10, 8, 0, 0);
        /// <summary>
        /// Converts metres to degrees of latitude; longitude also needs division by the cosine of
        /// the latitude.
        /// </summary>
        private const double GrausPorMetro = 1 / 111319.490793;

        /// <summary>Origem das posições, longe do meridiano zero; lá um grau de longitude mede a metade de um grau de latitude.</summary>
        public const double LatitudeOrigem = -60, LongitudeOrigem = -56;

        /// <summary>
        /// The invariant culture makes numbers format with a point, for example "0.15 ha", which
        /// the text assertions depend on.
        /// </summary>
        static Terminal() => System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.InvariantCulture;

        public Terminal(TelaAplicativo tela = TelaAplicativo.Guia, Action<IServiceCollection>? substituir = null, string arquivoTelemetria = "")
        {
            System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            // Each terminal gets its own temporary folder, so log files and the "enviados" folder
            // do not clash between tests.
            ArquivoLog = Path.Combine(Path.GetTempPath(), $"navegacao-{Guid.NewGuid():N}", "navegacao.log");
            Directory.CreateDirectory(Path.GetDirectoryName(ArquivoLog)!);
            // The short sample interval keeps timed work quick. `substituir` lets a test replace
            // services before the provider is built.
            Provedor = Composicao.Criar(new ModeloConfiguracaoAplicativoNavegacao
            {
                TelaInicial = tela, ArquivoLog = ArquivoLog, ArquivoTelemetria = arquivoTelemetria, IntervaloAmostras = TimeSpan.FromMilliseconds(50)
            }, substituir);
            Janela = Composicao.Iniciar(Provedor);
            Janela.Show();
            // The first `Processar` lays out the window so controls have bounds before a test
            // clicks or measures them.
            Processar();
        }

        /// <summary>
        /// Skia drawing stays on so that `CaptureRenderedFrame` returns real pixels for `Pixels`.
        /// </summary>
        public static AppBuilder BuildAvaloniaApp() =>
            AppBuilder.Configure<App>().UseSkia().UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false });

        public ServiceProvider Provedor { get; }
        public Window Janela { get; }
        public string ArquivoLog { get; }
        /// <summary>
        /// Resolved from the provider on each access; `GetRequiredService` throws if the type is
        /// not registered.
        /// </summary>
        public ModeloControladorVeiculoGenerico Controlador => Provedor.GetRequiredService<ModeloControladorVeiculoGenerico>();
        public NavegadorTelas Navegador => Provedor.GetRequiredService<NavegadorTelas>();
        public Control Tela => (Control)Janela.Content!;
        public object Modelo => Tela.DataContext!;

        /// <summary>Uma amostra do dispositivo na posição (metros a leste e ao norte da origem).</summary>
        public void Amostra(int segundo, double leste, double norte, double kmH = 8, double rumo = 0, string secoes = "11111",
            AlarmeDispositivo? alarme = null)
        {
            // Each character of `secoes` becomes one section, '1' meaning on. The default is five
            // sections, all on, at 8 km/h.
            var posicao = Geografico(leste, norte);
            Controlador.ProcessarAmostra(new AmostraDispositivo(Inicio.AddSeconds(segundo), posicao.Latitude, posicao.Longitude,
                kmH, rumo, secoes.Select(c => c == '1').ToList(), alarme));
            Processar();
        }

        /// <summary>A posição geográfica a tantos metros a leste e ao norte da origem, e o seu ponto no mapa.</summary>
        public static PontoGeografico Geografico(double leste, double norte)
        {
            // The latitude of the point itself is used for the cosine. At the origin's -60 the
            // cosine is 0.5, so 10 m east becomes 20 × `GrausPorMetro` degrees of longitude.
            var latitude = LatitudeOrigem + norte * GrausPorMetro;
            return new PontoGeografico(LongitudeOrigem + leste * GrausPorMetro / Math.Cos(latitude * Math.PI / 180), latitude);
        }

        /// <summary>
        /// Converts the geographic point to map coordinates with the WGS84 datum's measures, for
        /// comparing with controller positions.
        /// </summary>
        public static PontoMapa Ponto(double leste, double norte) => Geografico(leste, norte) * Datum.Wgs84.MedidasMundial;

        /// <summary>Os pixels da janela desenhada (RGBA), na parte visível do controle e relativos a ela, que têm exatamente a cor dada.</summary>
        public System.Collections.Generic.List<Point> Pixels(Control controle, Color cor)
        {
            // Processes first so the captured frame shows the latest state.
            Processar();
            using var quadro = Janela.CaptureRenderedFrame()!;
            using var memoria = quadro.Lock();
            // Rows are `RowBytes` long, which can be wider than 4 × width, so the copy covers
            // whole rows.
            var bytes = new byte[memoria.RowBytes * memoria.Size.Height];
            Marshal.Copy(memoria.Address, bytes, 0, bytes.Length);
            // The control's bounds are turned into window coordinates as an axis-aligned box and
            // clipped to the frame. A control partly off screen is therefore only scanned where it
            // is visible.
            var visivel = new Rect(controle.Bounds.Size).TransformToAABB(controle.TransformToVisual(Janela)!.Value)
                .Intersect(new Rect(0, 0, memoria.Size.Width, memoria.Size.Height));
            var pixels = new System.Collections.Generic.List<Point>();
            for (var y = (int)visivel.Top; y < (int)visivel.Bottom; y++)
                for (var x = (int)visivel.Left; x < (int)visivel.Right; x++)
                {
                    var i = y * memoria.RowBytes + x * 4;
                    // Bytes are read as R, G, B, A and passed to `Color` as (A, R, G, B). Only
                    // exact matches count, so blended edge pixels are left out.
                    if (new Color(bytes[i + 3], bytes[i], bytes[i + 1], bytes[i + 2]) == cor) pixels.Add(new Point(x - (int)visivel.Left, y - (int)visivel.Top));
                }
            return pixels;
        }

        public void Processar()
        {
            // The render tick comes first, and layout runs between two job passes because layout
            // and rendering can post more dispatcher work.
            AvaloniaHeadlessPlatform.ForceRenderTimerTick();
            Dispatcher.UIThread.RunJobs();
            Janela.UpdateLayout();
            Dispatcher.UIThread.RunJobs();
        }

        /// <summary>
        /// Logical descendants are searched before visual ones. An empty name matches the first
        /// control of the type, and `First` throws when nothing matches.
        /// </summary>
        public T Achar<T>(string nome) where T : Control =>
            Janela.GetLogicalDescendants().OfType<T>().Concat(Janela.GetVisualDescendantsOf<T>()).First(c => nome == "" || c.Name == nome);

        public void Clicar(Control controle, double? x = null, double? y = null)
        {
            Processar();
            // The point defaults to the control's centre and is translated into window coordinates
            // for the mouse events.
            var centro = controle.TranslatePoint(new Point(x ?? controle.Bounds.Width / 2, y ?? controle.Bounds.Height / 2), Janela)!.Value;
            // Press and release at the same point form one left click. Processing before and after
            // makes bounds current and applies the handlers' effects.
            Janela.MouseDown(centro, MouseButton.Left);
            Janela.MouseUp(centro, MouseButton.Left);
            Processar();
        }

        public void Clicar(string nome) => Clicar(Achar<Control>(nome));

        /// <summary>O botão do menu direito com esse nome de função.</summary>
        public Button Botao(string nomeBotao) => Janela.GetVisualDescendantsOf<Button>().First(b => nomeBotao.Equals(b.Tag));

        public Solribex.Apresentacao.Avalonia.PopUp.DialogHostComp.DialogHost Host(string identificador) =>
            Janela.GetVisualDescendantsOf<Solribex.Apresentacao.Avalonia.PopUp.DialogHostComp.DialogHost>().First(h => h.Identifier == identificador);

        /// <summary>
        /// Only text blocks that are effectively visible count; entries can be null.
        /// </summary>
        public System.Collections.Generic.List<string?> Textos() =>
            Janela.GetVisualDescendantsOf<TextBlock>().Where(t => t.IsEffectivelyVisible).Select(t => t.Text).ToList();

        /// <summary>Processa até a condição valer (temporizadores e tarefas em curso), no máximo alguns segundos.</summary>
        public void Esperar(Func<bool> condicao, int segundos = 8)
        {
            // Wall-clock limit: when time runs out the method returns without failing, so callers
            // assert the condition afterwards.
            var limite = DateTime.Now.AddSeconds(segundos);
            while (!condicao() && DateTime.Now < limite)
            {
                Processar();
                System.Threading.Thread.Sleep(20);
            }
            Processar();
        }
    }

    internal static class Visuais
    {
        /// <summary>
        /// Visual descendants of the root filtered to `T`, in the order Avalonia's
        /// `GetVisualDescendants` yields them.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<T> GetVisualDescendantsOf<T>(this Visual raiz) =>
            Avalonia.VisualTree.VisualExtensions.GetVisualDescendants(raiz).OfType<T>();
    }
}
