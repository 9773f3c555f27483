/*
 * Headless UI tests for the guide screen. Each test builds a fresh `Terminal`, feeds it device
 * samples in metres from a fixed origin, and drives the real window by clicking named controls. It
 * then checks either the visible `TextBlock` texts or the state of the shared controller and the
 * screen's presentation model. The tests cover the time, distance and area figures, the
 * speedometer, map touches, exclusive panels, camera buttons, exit with log upload, file import,
 * sections and engage, alarms, and realignment.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Headless.XUnit;
using Microsoft.Extensions.DependencyInjection;
using Solribex.Apresentacao.Avalonia.Buttons;
using Solribex.Apresentacao.Avalonia.Expanders;
using Solribex.Apresentacao.Mapa3DLight.Avalonia;
using Solribex.Mapa.Mensagens.Mapas.Dados;
using Solribex.Maquina.Controladores.AplicativoNavegacao.Apresentacao.Dados;
using Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Controladores;
using Xunit;

namespace Solribex.Maquina.Controladores.AplicativoNavegacao.Tests
{
    public class GuiaTests
    {
        /// <summary>
        /// Casts the current screen's `DataContext`, so it only works while the guide screen is the
        /// window content.
        /// </summary>
        private static ModeloApresentacaoConfiguracaoVeiculoGuia Modelo(Terminal t) => (ModeloApresentacaoConfiguracaoVeiculoGuia)t.Modelo;

        [AvaloniaFact]
        public void FigurasSaoCalculadasDasAmostras()
        {
            // A new terminal has no samples yet, so the loading message must be visible before the
            // first `Amostra`.
            var t = new Terminal();
            Assert.Contains("Carregando telemetrias", t.Textos());

            // Samples at 0, 10 and 20 seconds move the vehicle 100 m north and then stop, so the
            // distance shows 0.10 km. The last sample reports 0 km/h.
            t.Amostra(0, 0, 0);
            t.Amostra(10, 0, 100, kmH: 36);
            t.Amostra(20, 0, 100, kmH: 0);

            Assert.DoesNotContain("Carregando telemetrias", t.Textos());
            Assert.Contains("0.15 ha", t.Textos());
            Assert.Contains("0.10 km", t.Textos());
            // The elapsed times only appear after the times panel header is clicked; three fields
            // are expected to read ten seconds.
            t.Clicar("BotaoCabecalho");
            Assert.Equal(3, t.Textos().Count(x => x == "00:00:10"));
            Assert.Equal(0, t.Janela.GetVisualDescendantsOf<Solribex.Apresentacao.Avalonia.Velocimetros.BarGraphicSpeedometer>().Single().Speed);
            // A further 100 m east at 18 km/h doubles both figures: 0.10 km becomes 0.20 km and
            // 0.15 ha becomes 0.30 ha. So the area grows with the distance driven.
            t.Amostra(30, 100, 100, kmH: 18);
            Assert.Equal(18, t.Janela.GetVisualDescendantsOf<Solribex.Apresentacao.Avalonia.Velocimetros.BarGraphicSpeedometer>().Single().Speed, 3);
            Assert.Contains("0.20 km", t.Textos());
            Assert.Contains("0.30 ha", t.Textos());
        }

        [AvaloniaFact]
        public void ToqueNoMapaEnviaComandoDeNavegacao()
        {
            var t = new Terminal();
            // The vehicle stands 40 m east of the origin, and the click lands at the centre of the
            // map.
            t.Amostra(0, 40, 0);

            t.Clicar("Mapa3DLightComponent");

            // At latitude -60 the cosine is 0.5, so `Terminal.Geografico` turns 40 m east into 40
            // / 0.5 = 80 metres' worth of degrees. The click at the map centre is therefore
            // expected at the vehicle's longitude.
            Assert.Equal(Terminal.LongitudeOrigem + 80 / 111319.490793, t.Controlador.ComandoNavegacao!.Longitude, 9);
            Assert.Equal(Terminal.LatitudeOrigem, t.Controlador.ComandoNavegacao.Latitude, 9);
        }

        [AvaloniaFact]
        public void ExpansoresAbremUmDeCadaVez()
        {
            var t = new Terminal();
            // The three panels share one `PainelAberto` value in the model. Opening one must
            // collapse whichever panel was open before.
            var controles = t.Achar<ButtonContentExpander>("ExpanderSupEsquerdo");
            var tempos = t.Achar<InfoStatusPanel>("PanelTempos");
            var vistas = t.Achar<ViewOptionsPanel>("MenuVistaExpander");

            t.Clicar(tempos.GetVisualDescendantsOf<Control>().First(c => c.Name == "BotaoCabecalho"));
            Assert.Equal(PainelGuia.Tempos, Modelo(t).PainelAberto);
            t.Clicar(controles.GetVisualDescendantsOf<Control>().First(c => c.Name == "BotaoExpandir"));
            Assert.Equal(PainelGuia.Controles, Modelo(t).PainelAberto);
            Assert.False(tempos.IsExpanded);
            t.Clicar(vistas.GetVisualDescendantsOf<Control>().First(c => c.Name == "BotaoOpcoesVista"));
            Assert.Equal(PainelGuia.Vistas, Modelo(t).PainelAberto);
            Assert.False(controles.IsExpanded);
        }

        [AvaloniaFact]
        public void BotoesDeVistaMudamACamera()
        {
            var t = new Terminal();
            // Two samples give the vehicle a position and a heading before the camera is measured.
            t.Amostra(0, 0, 0);
            t.Amostra(1, 0, 50);
            var mapa = t.Achar<Mapa3DLightComponent>("Mapa3DLightComponent");
            // Maps a fraction of the map's bounds to a point on the map surface. For example,
            // (0.5, 0.5) is the centre of the view.
            PontoMapa Superficie(double x, double y) => mapa.RetornarPontoDaSuperficieDoMapa(x * mapa.Bounds.Width, y * mapa.Bounds.Height, 0, 0).Resultado!;
            // The horizontal ground span at mid-height. It shrinks when zooming in.
            double Largura() => Superficie(1, 0.5).X - Superficie(0, 0.5).X;
            // The vertical ground span at mid-width. Tilting to perspective makes it grow, because
            // more ground fits towards the top.
            double Altura() => Superficie(0.5, 0).Y - Superficie(0.5, 1).Y;
            // The view-options panel is opened first so its buttons can be reached. The reference
            // spans are measured only after that.
            t.Clicar("BotaoOpcoesVista");
            var (largura, altura) = (Largura(), Altura());

            t.Clicar("BotaoMaisZoom");
            Assert.True(Largura() < largura);
            t.Clicar("BotaoMenosZoom");
            // Zooming in and then out must restore the width to six decimals, so the two zoom
            // steps are inverse.
            Assert.Equal(largura, Largura(), 6);
            t.Clicar("BotaoPerspectiva");
            Assert.True(Altura() > altura);
            t.Clicar("BotaoTouch");
            // Touch mode recentres the camera, so the surface point at the view centre must match
            // the vehicle position within three decimals.
            Assert.Equal(0, t.Controlador.Controlador.Posicao.Ponto!.DistanciaAte(Superficie(0.5, 0.5)), 3);
        }

        [AvaloniaFact]
        public void SairPerguntaEComSimEnviaOLogEEncerra()
        {
            var t = new Terminal();
            // The exit button is taken as the last `VButton` inside the top-left expander.
            var sair = t.Achar<ButtonContentExpander>("ExpanderSupEsquerdo").GetVisualDescendantsOf<VButton>().Last();
            t.Clicar("BotaoExpandir");

            t.Clicar(sair);
            Assert.Contains("Deseja sair do aplicativo de navegação?", t.Textos());
            t.Clicar("BotaoNao");
            Assert.False(t.Host("PopupErro").IsOpen);
            Assert.True(t.Janela.IsVisible);

            t.Clicar(sair);
            t.Clicar("BotaoSim");
            // Closing after "Sim" happens asynchronously, so the test polls until the window is
            // hidden.
            t.Esperar(() => !t.Janela.IsVisible);
            Assert.False(t.Janela.IsVisible);
            // After confirming, the log file no longer sits at its path. Exactly one file ends up
            // in the "enviados" folder next to it.
            Assert.False(File.Exists(t.ArquivoLog));
            Assert.Single(Directory.GetFiles(Path.Combine(Path.GetDirectoryName(t.ArquivoLog)!, "enviados")));
        }

        /// <summary>
        /// A file picker that hands out queued paths in order. Each `SelecionarArquivoAsync` call
        /// consumes one path, and `Queue.Dequeue` throws if the queue is empty.
        /// </summary>
        private sealed class SeletorDeTeste : ISeletorArquivo
        {
            public Queue<string> Arquivos { get; } = new();

            public Task<string?> SelecionarArquivoAsync(string titulo) => Task.FromResult<string?>(Arquivos.Dequeue());
        }

        [AvaloniaFact]
        public void ImportaArquivoGuiaETrabalhoEReportaArquivoInvalido()
        {
            var seletor = new SeletorDeTeste();
            // The test's picker is registered through the override hook so the import dialog reads
            // these paths instead of asking the user.
            var t = new Terminal(substituir: s => s.AddSingleton<ISeletorArquivo>(seletor));
            var pasta = Path.GetDirectoryName(t.ArquivoLog)!;
            File.WriteAllText(Path.Combine(pasta, "guia.txt"), "Talhão 1;Reta;-60 -56;-59.999 -56\n");
            File.WriteAllText(Path.Combine(pasta, "trabalho.csv"), "2026-12-10T07:00:00;-60;-56;8;0;11\n2026-12-10T07:00:10;-59.9999;-56;8;0;11\n");
            File.WriteAllText(Path.Combine(pasta, "ruim.txt"), "sem pontos\n");
            // The queue order must match the clicks below: guide file, work file, then the invalid
            // file for the second round.
            seletor.Arquivos.Enqueue(Path.Combine(pasta, "guia.txt"));
            seletor.Arquivos.Enqueue(Path.Combine(pasta, "trabalho.csv"));
            seletor.Arquivos.Enqueue(Path.Combine(pasta, "ruim.txt"));
            t.Amostra(0, 0, 0);
            t.Amostra(10, 0, 100);
            // The live position is kept so the test can check that the import does not move the
            // vehicle.
            var posicao = t.Controlador.Controlador.Posicao.Ponto;
            t.Clicar("BotaoExpandir");
            t.Clicar(t.Achar<ButtonContentExpander>("ExpanderSupEsquerdo").GetVisualDescendantsOf<VButton>().ElementAt(1));
            var popup = t.Achar<Solribex.Apresentacao.Avalonia.PopUp.DialogHostComp.DialogHost>("ImportarArquivosPopUp");
            Assert.True(popup.IsOpen);
            var carregar = popup.GetVisualDescendantsOf<VButton>().Single(b => b.VText == "Carregar");
            // Loading stays disabled until at least one file has been chosen.
            Assert.False(carregar.IsEnabled);

            // The first and last status buttons in the popup pick the guide file and the work
            // file, consuming the first two queued paths.
            t.Clicar(popup.GetVisualDescendantsOf<VStatusButton>().First());
            t.Clicar(popup.GetVisualDescendantsOf<VStatusButton>().Last());
            Assert.Contains("guia.txt", t.Textos());
            t.Clicar(carregar);
            t.Esperar(() => t.Textos().Contains("2 amostras importadas"));

            Assert.Equal("Talhão 1", t.Controlador.ControlLinhas.LinhasGuardadas.Single().Nome);
            // Four samples in total: the two live ones plus the two rows of the work file.
            Assert.Equal(4, t.Controlador.Amostras.Count);
            Assert.Contains("0.11 km", t.Textos());
            Assert.Equal(posicao, t.Controlador.Controlador.Posicao.Ponto);
            t.Amostra(20, 0, 200);
            // A later live sample 100 m further adds to the imported total, so 0.11 km becomes
            // 0.21 km.
            Assert.Contains("0.21 km", t.Textos());
            Assert.Contains("1 linhas importadas", t.Textos());
            // Choosing again consumes the third path, `ruim.txt`. The error must name the file and
            // its first line.
            t.Clicar(popup.GetVisualDescendantsOf<VStatusButton>().First());
            t.Clicar(carregar);
            t.Esperar(() => t.Textos().Any(x => x?.StartsWith("Arquivo inválido") == true));
            Assert.Contains(t.Textos(), x => x?.StartsWith("Arquivo inválido: ruim.txt, linha 1") == true);
            t.Clicar(popup.GetVisualDescendantsOf<VButton>().Single(b => b.VText == "Fechar"));
            Assert.False(popup.IsOpen);
        }

        [AvaloniaFact]
        public void SecoesSecoesAutomaticasEEngate()
        {
            var t = new Terminal();
            // The string gives three sections, all on.
            t.Amostra(0, 0, 0, secoes: "111");
            var automaticas = t.Janela.GetVisualDescendantsOf<VStatusButton>().Single(b => b.DefaultIconType == IconType.Secoes);

            t.Clicar(automaticas);
            Assert.True(automaticas.VIsChecked);
            // Turns section 1 off by hand through its toggle button, which carries the `Secao` in
            // its `Tag`.
            t.Clicar(t.Janela.GetVisualDescendantsOf<ToggleButton>().Where(b => b.Tag is Secao).ElementAt(1));
            Assert.False(t.Controlador.Controlador.Secoes[1].Ligada);
            // With automatic sections on, a device sample that reports section 1 off and then on
            // leaves it on again.
            t.Amostra(1, 0, 1, secoes: "101");
            t.Amostra(2, 0, 2, secoes: "111");
            Assert.True(t.Controlador.Controlador.Secoes[1].Ligada);

            Modelo(t).ComandoEngatar.Execute(null);
            // The command only executes; `Processar` is needed for the steering icon to reflect
            // the engaged state.
            t.Processar();
            Assert.True(t.Janela.GetVisualDescendantsOf<VStatusButton>().Single(b => b.DefaultIconType == IconType.Volante).VIsChecked);
        }

        [AvaloniaFact]
        public void NotificacoesAbremAlarmesEVoltam()
        {
            var t = new Terminal();
            t.Clicar("BotaoExpandir");

            // The first `VButton` in the expander opens the alarm list screen, replacing the
            // window content.
            t.Clicar(t.Achar<ButtonContentExpander>("ExpanderSupEsquerdo").GetVisualDescendantsOf<VButton>().First());
            Assert.IsType<ApresentacaoListaDeAlarmes>(t.Tela);
            t.Clicar(t.Tela.GetVisualDescendantsOf<VButton>().Single(b => b.VText == "Voltar"));

            Assert.IsType<Solribex.Maquina.Controladores.AplicativoNavegacao.Apresentacao.ApresentacaoConfiguracaoVeiculoGuia>(t.Tela);
            Assert.True(t.Janela.IsVisible);
        }

        [AvaloniaFact]
        public void AbrirRealinharRealinhaPeloVeiculo()
        {
            var t = new Terminal();
            // A north–south straight line through the origin is loaded as the current guide.
            t.Controlador.ControlLinhas.LinhasGuardadas.Add(new Linha("AB 1", TipoLinha.Reta, new[] { Terminal.Ponto(0, 0), Terminal.Ponto(0, 1) }));
            t.Controlador.ControlLinhas.LinhaSelecionada = t.Controlador.ControlLinhas.LinhasGuardadas[0];
            t.Controlador.CarregarLinhaAbGuardadaSelecionada();
            // Standing 3 m east gives a line distance of 3.
            t.Amostra(0, 3, 0);
            Assert.Equal(3, t.Controlador.Telemetria.DistanciaLinha, 3);

            // Realigning on the vehicle moves the line by those 3 m, so the distance drops to 0
            // and the offset becomes 3.
            t.Clicar("BotaoAbrirRealinhar");

            Assert.Equal(0, t.Controlador.Telemetria.DistanciaLinha, 3);
            Assert.Equal(3, t.Controlador.ControlLinhas.LinhaAtual!.Deslocamento, 3);
        }
    }
}
