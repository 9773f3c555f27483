/*
 * Drives the alarm list, work map, autopilot and vehicle report screens of a headless Terminal by
 * clicking their buttons and setting their combo boxes. It then checks the model state, the
 * displayed texts and the coloured map pixels that result. Samples, and any alarms they carry, are
 * fed in through Terminal.Amostra, and Processar or Esperar lets the UI settle before each check.
 * A screen is opened either as the terminal's first screen or through the navigator, and Voltar
 * leads to a different place in each case.
 */
using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Media;
using Solribex.Apresentacao.Avalonia.Buttons;
using Solribex.Apresentacao.Avalonia.Inputs;
using Solribex.Apresentacao.Mapa3DLight.Avalonia;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioControlador.ModuloNavegacao.TiposControlador;
using Solribex.Maquina.Controladores.AplicativoNavegacao.Apresentacao;
using Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao;
using Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Dados;
using Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Dados.MapaTrabalho;
using Solribex.Maquina.Controladores.ControladorNavegacao.Dispositivo;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Controladores;
using Xunit;

namespace Solribex.Maquina.Controladores.AplicativoNavegacao.Tests
{
    public class ListaDeAlarmesTests
    {
        /// <summary>
        /// Opens the alarm list directly and feeds one sample per alarm, where alarm i has code i
        /// and the name "Alarme i". Codes divisible by 3 are Alta and the rest Baixa, so 7 alarms
        /// make 6 and 3 the only Alta ones.
        /// </summary>
        private static (Terminal, ModeloApresentacaoListaDeAlarmes) ComAlarmes(int quantidade)
        {
            var t = new Terminal(TelaAplicativo.ListaDeAlarmes);
            for (var i = 1; i <= quantidade; i++)
                t.Amostra(i, 0, i, alarme: new AlarmeDispositivo(i, $"Alarme {i}", i % 3 == 0 ? PrioridadeAlarme.Alta : PrioridadeAlarme.Baixa));
            return (t, (ModeloApresentacaoListaDeAlarmes)t.Modelo);
        }

        /// <summary>
        /// Clicks the one VButton bound to the given command, so a view with no button or with two
        /// buttons for that command fails at Single.
        /// </summary>
        private static void Pressionar(Terminal t, System.Windows.Input.ICommand comando) =>
            t.Clicar(t.Tela.GetVisualDescendantsOf<VButton>().Single(b => b.Command == comando));

        [AvaloniaFact]
        public void PaginasNaoPassamDosLimites()
        {
            var (t, modelo) = ComAlarmes(7);
            t.Controlador.TipoControladorAtivo = IdentidadeTipoControladorNavegacao.PilotoHidraulico;
            // Alarm 99 arrives after the active controller type has changed, so it must stay out
            // of this list. If it were counted, the first page would start with 99.
            t.Amostra(9, 0, 9, alarme: new AlarmeDispositivo(99, "De outro controlador", PrioridadeAlarme.Alta));

            // The list runs newest first at five per page, so 7 alarms make the pages 7..3 and
            // 2..1.
            Assert.Equal(new[] { 7, 6, 5, 4, 3 }, modelo.AlarmesPagina.Select(a => a.Codigo));
            Assert.Equal(2, modelo.TotalPaginas);
            // Moving back from page 1, or forward from the last page, must leave the page number
            // unchanged.
            Pressionar(t, modelo.PaginaAnteriorCommand);
            Assert.Equal(1, modelo.PaginaAtual);
            Pressionar(t, modelo.ProximaPaginaCommand);
            Pressionar(t, modelo.ProximaPaginaCommand);
            Assert.Equal(2, modelo.PaginaAtual);
            Assert.Equal(new[] { 2, 1 }, modelo.AlarmesPagina.Select(a => a.Codigo));
            Pressionar(t, modelo.PrimeiraPaginaCommand);
            Assert.Equal(1, modelo.PaginaAtual);
            Pressionar(t, modelo.UltimaPaginaCommand);
            Assert.Equal(2, modelo.PaginaAtual);

            // The first combo box sets the page size. At 3 per page the 7 alarms need three pages,
            // and the view goes back to page 1, which includes Alarme 7.
            t.Tela.GetVisualDescendantsOf<VComboBox>().First().SelectedItem = 3;
            t.Processar();
            Assert.Equal((1, 3), (modelo.PaginaAtual, modelo.TotalPaginas));
            Assert.Contains("Alarme 7", t.Textos());
        }

        [AvaloniaFact]
        public void FiltroPorPrioridadeRecomecaNaPrimeiraPagina()
        {
            var (t, modelo) = ComAlarmes(7);
            Pressionar(t, modelo.UltimaPaginaCommand);

            // The last combo box filters by priority. Only 6 and 3 are Alta, so they fit on one
            // page, and the list restarts there even though it was on page 2.
            t.Tela.GetVisualDescendantsOf<VComboBox>().Last().SelectedItem = "Alta";
            t.Processar();

            Assert.Equal(new[] { 6, 3 }, modelo.AlarmesPagina.Select(a => a.Codigo));
            Assert.Equal((1, 1), (modelo.PaginaAtual, modelo.TotalPaginas));
        }

        [AvaloniaFact]
        public void SemAlarmeMostraAvisoTabelaVaziaEVoltarEncerra()
        {
            var (t, modelo) = ComAlarmes(0);

            Assert.Contains("Nenhum alarme gerado", t.Textos());
            Assert.Empty(modelo.AlarmesPagina);
            // With no alarms, the next-page and first-page buttons must be disabled.
            Assert.All(t.Tela.GetVisualDescendantsOf<VButton>().Where(b => b.Command == modelo.ProximaPaginaCommand || b.Command == modelo.PrimeiraPaginaCommand),
                b => Assert.False(b.IsEnabled));
            // On a screen that was the terminal's first screen, Voltar hides the window.
            Pressionar(t, modelo.VoltarCommand);
            Assert.False(t.Janela.IsVisible);
        }
    }

    public class MapaTrabalhoTests
    {
        /// <summary>
        /// Feeds one sample per given speed, with the third number at 10*i, before opening the Guia
        /// work map. It then waits for the load to finish, so the map already holds every sample.
        /// </summary>
        private static Terminal ComTrabalho(params double[] velocidades)
        {
            var t = new Terminal();
            for (var i = 0; i < velocidades.Length; i++) t.Amostra(i, 0, 10 * i, kmH: velocidades[i]);
            t.Navegador.Abrir(TelaAplicativo.MapaTrabalho, IdentidadeTipoControladorNavegacao.Guia);
            t.Esperar(() => !((ModeloApresentacaoMapaTrabalho)t.Modelo).Carregando);
            return t;
        }

        [AvaloniaFact]
        public void CarregaDesenhaESegueAsAmostrasEVoltar()
        {
            var t = new Terminal();
            t.Navegador.Abrir(TelaAplicativo.MapaTrabalho, IdentidadeTipoControladorNavegacao.Guia);
            var modelo = (ModeloApresentacaoMapaTrabalho)t.Modelo;
            // Opened before any sample exists, the map starts in the loading state. Adding the
            // first sample lets the load finish.
            Assert.True(modelo.Carregando);

            t.Amostra(0, 0, 0);
            t.Esperar(() => !modelo.Carregando);
            var mapa = t.Achar<Mapa3DLightComponent>("");
            // This is the white pixel count for one drawn sample. A second sample arriving after
            // the load must be drawn live, which doubles the count.
            var umPonto = t.Pixels(mapa, Colors.White).Count;
            t.Amostra(1, 0, 10);

            Assert.NotEqual(0, umPonto);
            Assert.Equal(2 * umPonto, t.Pixels(mapa, Colors.White).Count);
            // On a screen opened through the navigator, Voltar goes back to the Guia configuration
            // screen.
            t.Clicar(t.Tela.GetVisualDescendantsOf<VButton>().Single(b => b.Command == modelo.ComandoVoltar));
            Assert.IsType<ApresentacaoConfiguracaoVeiculoGuia>(t.Tela);
        }

        [AvaloniaFact]
        public void VoltarDuranteACargaDeixaDeSeguirOControlador()
        {
            var t = new Terminal();
            t.Navegador.Abrir(TelaAplicativo.MapaTrabalho, IdentidadeTipoControladorNavegacao.Guia);
            var modelo = (ModeloApresentacaoMapaTrabalho)t.Modelo;
            // Processar lets the load start, so the Voltar click lands on a load that has not
            // finished.
            t.Processar();

            t.Clicar(t.Tela.GetVisualDescendantsOf<VButton>().Single(b => b.Command == modelo.ComandoVoltar));
            t.Amostra(0, 0, 0, kmH: 5);
            // The pending load still completes with the first sample and sets LatestVelocidade to
            // 5. The later 9 km/h sample must not reach the model.
            t.Esperar(() => modelo.LatestVelocidade != 0);
            t.Amostra(1, 0, 10, kmH: 9);

            Assert.Equal(5, modelo.LatestVelocidade);
        }

        [AvaloniaFact]
        public void LegendaCalculaFaixasDoSensorEColoreAsAmostras()
        {
            var t = ComTrabalho(2, 4, 6, 8, 10);
            var modelo = (ModeloApresentacaoMapaTrabalho)t.Modelo;
            var combos = t.Tela.GetVisualDescendantsOf<VComboBox>().ToList();
            Assert.False(t.Tela.GetVisualDescendantsOf<ScrollViewer>().Single().IsVisible);

            combos[0].SelectedItem = "Velocidade";
            combos[1].SelectedItem = "5 faixas";
            t.Processar();

            // With five bands over the speeds 2, 4, 6, 8 and 10, the first band starts at the
            // slowest sample and the last band ends at the fastest.
            Assert.Equal((2.0, 10.0), (modelo.ListaDeAlarmes[0].VelocidadeMinima, modelo.ListaDeAlarmes[^1].VelocidadeMaxima));
            Assert.Contains("km/h", t.Textos());
            // A amostra mais lenta (a primeira, mais ao sul) em vermelho, a mais rápida em verde.
            var mapa = t.Achar<Mapa3DLightComponent>("");
            // Screen Y grows downwards, so every red pixel must lie below every green one.
            Assert.True(t.Pixels(mapa, Colors.Red).Min(p => p.Y) > t.Pixels(mapa, Colors.Green).Max(p => p.Y));

            // This sample has 3 as its second number where every other sample has 0. Even so, the
            // distance legend is expected to top out at 0 m.
            t.Amostra(5, 3, 50);
            combos[0].SelectedItem = "Distância da linha";
            t.Processar();
            Assert.Equal(0, modelo.ListaDeAlarmes[^1].VelocidadeMaxima);
            Assert.Contains("m", t.Textos());
        }

        [AvaloniaFact]
        public void BotoesDeCameraEPopupDaUltimaAmostra()
        {
            var t = ComTrabalho(5, 7.5);
            var modelo = (ModeloApresentacaoMapaTrabalho)t.Modelo;
            var mapa = t.Achar<Mapa3DLightComponent>("");
            // Finds the one plain Button whose content is a Path drawing the named icon resource.
            Button Mostrando(string icone) => t.Tela.GetVisualDescendantsOf<Button>().Single(b => (b.Content as Avalonia.Controls.Shapes.Path)?.Data == t.Tela.FindResource(icone));
            double Espalhamento()
            {
                var pontos = t.Pixels(mapa, Colors.White);
                return pontos.Max(p => p.Y) - pontos.Min(p => p.Y);
            }
            // Vertical spread, in pixels, of the white sample pixels before any zoom. Zooming in
            // must widen it, and zooming out must restore it exactly.
            var inicial = Espalhamento();

            t.Clicar(Mostrando("IconeZoomIn"));
            Assert.True(Espalhamento() > inicial);
            t.Clicar(Mostrando("IconeZoomOut"));
            Assert.Equal(inicial, Espalhamento());
            mapa.Centralizar(new Solribex.Mapa.Mensagens.Mapas.Dados.PontoMapa(0, 0));
            Assert.Empty(t.Pixels(mapa, Colors.White));
            t.Clicar(t.Tela.GetVisualDescendantsOf<Button>().Single(b => b.Command == modelo.ComandoCentralizarMapa));
            // The centre command brings the samples back into view with their mean Y at
            // mid-height. Precision 0 compares the two values after rounding them to whole pixels.
            Assert.Equal(mapa.Bounds.Height / 2, t.Pixels(mapa, Colors.White).Average(p => p.Y), 0);

            // A click at the default point on the map opens the popup for the last sample, whose
            // 7.5 km/h speed shows as 7.50. A click at (5, 5) closes the popup.
            t.Clicar(mapa);
            Assert.True(modelo.IsPopUpDisplayed);
            Assert.Contains("7.50", t.Textos());
            t.Clicar(mapa, 5, 5);
            Assert.False(modelo.IsPopUpDisplayed);
        }

        [AvaloniaFact]
        public void TelemetriaSemAmostrasMostraErroEFecharVolta()
        {
            // The file holds only a comment line and no samples. The screen must show the no-work
            // message, and its OK button then closes the window.
            var arquivo = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(arquivo, "# sem amostras\n");
            var t = new Terminal(TelaAplicativo.MapaTrabalho, arquivoTelemetria: arquivo);
            t.Esperar(() => t.Textos().Contains("Nenhum trabalho registrado para este controlador."));

            t.Clicar("BotaoOk");
            t.Esperar(() => !t.Janela.IsVisible);

            Assert.False(t.Janela.IsVisible);
        }
    }

    public class PilotoERelatorioTests
    {
        [AvaloniaTheory]
        [InlineData(TelaAplicativo.PilotoHidraulico, IdentidadeTipoControladorNavegacao.PilotoHidraulico)]
        [InlineData(TelaAplicativo.PilotoEletrico, IdentidadeTipoControladorNavegacao.PilotoEletrico)]
        public void PilotoSecaoIniciarEVoltar(TelaAplicativo tela, IdentidadeTipoControladorNavegacao tipo)
        {
            var t = new Terminal(tela);
            // A single sample with four sections, all on, gives the screen four section toggles.
            t.Amostra(0, 0, 0, secoes: "1111");
            var modelo = (ModeloApresentacaoPiloto)t.Modelo;
            var botoes = t.Tela.GetVisualDescendantsOf<VButton>().ToList();

            // Clicks the third toggle tagged with a Secao, which must switch off section index 2
            // of the controller.
            t.Clicar(t.Tela.GetVisualDescendantsOf<Avalonia.Controls.Primitives.ToggleButton>().Where(b => b.Tag is Secao).ElementAt(2));
            Assert.False(t.Controlador.Controlador.Secoes[2].Ligada);
            // Iniciar must engage the controller and make this screen's controller type the active
            // one.
            t.Clicar(botoes.Single(b => b.Command == modelo.ComandoIniciar));
            Assert.True(t.Controlador.Controlador.Engatado);
            Assert.Equal(tipo, t.Controlador.TipoControladorAtivo);
            t.Clicar(botoes.Single(b => b.Command == modelo.ComandoVoltar));
            Assert.False(t.Janela.IsVisible);
        }

        [AvaloniaFact]
        public void RelatorioMostraAsFigurasDoTipoEVolta()
        {
            // The Guia samples cover 100 m in the first interval and then stand still at 0 km/h.
            // After the type switch, the sample 1000 m further on belongs to PilotoHidraulico and
            // must not reach the Guia report.
            var t = new Terminal();
            t.Amostra(0, 0, 0);
            t.Amostra(10, 0, 100);
            t.Amostra(20, 0, 100, kmH: 0);
            t.Controlador.TipoControladorAtivo = IdentidadeTipoControladorNavegacao.PilotoHidraulico;
            t.Amostra(30, 0, 1100);
            t.Navegador.Abrir(TelaAplicativo.RelatorioVeiculo, IdentidadeTipoControladorNavegacao.Guia);
            t.Processar();

            // The 0.10 km is the 100 m between the Guia samples; counting the last sample would
            // make it 1.10 km. An area of 0.15 ha (1500 m²) over those 100 m means 15 m of working
            // width.
            Assert.Contains("0.15 ha", t.Textos());
            Assert.Contains("0.10 km", t.Textos());
            Assert.Equal(2, t.Textos().Count(x => x == "00:00:10"));
            // The report has only one VButton, and it leads back to the Guia configuration screen.
            t.Clicar(t.Tela.GetVisualDescendantsOf<VButton>().Single());
            Assert.IsType<ApresentacaoConfiguracaoVeiculoGuia>(t.Tela);
        }
    }
}
