/*
 * Headless tests for the right-hand map menu. Each test opens the menu after one sample at the
 * origin, then presses menu buttons found by their `Tag` and feeds further samples. They check
 * line creation (straight AB, free curve), the boundary with pause and area, the flag, stored
 * lines, realignment and cancelling a creation. Results are read from the controller's line,
 * boundary and flag controllers, from the visible texts, and, for the boundary, from rendered
 * pixels.
 */
using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Media;
using Solribex.Apresentacao.Mapa3DLight.Avalonia;
using Solribex.Mapa.Mensagens.Mapas.Dados;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Controladores;
using Xunit;

namespace Solribex.Maquina.Controladores.AplicativoNavegacao.Tests
{
    public class MenuDireitaTests
    {
        /// <summary>
        /// The sample at the origin gives the vehicle a position before any point is marked.
        /// </summary>
        private static Terminal AbrirMenu()
        {
            var t = new Terminal();
            t.Amostra(0, 0, 0);
            t.Clicar("BotaoAbrirMenuDireito");
            return t;
        }

        /// <summary>
        /// True if a menu button with that `Tag` exists and is visible along with all its
        /// ancestors.
        /// </summary>
        private static bool Mostrado(Terminal t, string nomeBotao) =>
            t.Janela.GetVisualDescendantsOf<Button>().Any(b => nomeBotao.Equals(b.Tag) && b.IsEffectivelyVisible);

        [AvaloniaFact]
        public void RetaAbCriaSegueEPerguntaAntesDeNovoPontoA()
        {
            var t = AbrirMenu();
            t.Clicar(t.Botao("RetaAbMenu"));
            // Point A is marked at the origin, and the vehicle then moves only 5 m north.
            t.Clicar(t.Botao("MarcarPontoAReta"));
            t.Amostra(1, 0, 5);
            t.Clicar(t.Botao("MarcarPontoBReta"));
            // Marking B after 5 m fails with an error dialog, and no line is stored.
            Assert.Contains("Erro marcando ponto B", t.Textos());
            t.Clicar("BotaoOk");
            Assert.Empty(t.Controlador.ControlLinhas.LinhasGuardadas);

            t.Amostra(2, 0, 20);
            // At 20 m north, point B succeeds and a line named "AB 1" is stored.
            t.Clicar(t.Botao("MarcarPontoBReta"));
            // A sample 2 m east of the north–south line shows a distance of "2.00 m".
            t.Amostra(3, 2, 30);

            Assert.Equal("AB 1", t.Controlador.ControlLinhas.LinhasGuardadas.Single().Nome);
            Assert.Contains("AB 1", t.Textos());
            Assert.Contains("2.00 m", t.Textos());
            Assert.True(Mostrado(t, "CurvaAbMenu"));
            t.Clicar(t.Botao("RetaAbMenu"));
            t.Clicar(t.Botao("MarcarPontoAReta"));
            // With a line already present, marking a new point A asks first. Answering "Não"
            // leaves no creation in progress.
            Assert.Contains("Já existe uma linha. Deseja marcar um novo ponto A?", t.Textos());
            t.Clicar("BotaoNao");
            Assert.False(t.Controlador.ControlLinhas.CriandoLinha);
        }

        [AvaloniaFact]
        public void CurvaLivreGravaPausaRetomaEFinaliza()
        {
            var t = AbrirMenu();
            t.Clicar(t.Botao("CurvaLivreMenu"));
            t.Clicar(t.Botao("GravarCurvaLivre"));
            t.Amostra(1, 0, 10);
            t.Clicar(t.Botao("PausarCurvaLivre"));
            Assert.True(Mostrado(t, "PausadaCurvaLivre"));
            // This sample is taken while recording is paused, so (50, 50) must not appear among
            // the curve's points.
            t.Amostra(2, 50, 50);
            t.Clicar(t.Botao("PausadaCurvaLivre"));
            t.Amostra(3, 10, 20);
            t.Clicar(t.Botao("FinalizarCurvaLivre"));

            var linha = t.Controlador.ControlLinhas.LinhaAtual!;
            Assert.Equal(TipoLinha.Livre, linha.Tipo);
            // Points are compared relative to the first one and rounded to three decimals. The
            // expected list is the origin, 10 m north and (10, 20), with the paused sample left
            // out.
            Assert.Equal(new[] { new PontoMapa(0, 0), new(0, 10), new(10, 20) },
                linha.Pontos.Select(p => new PontoMapa(System.Math.Round(p.X - linha.Pontos[0].X, 3), System.Math.Round(p.Y - linha.Pontos[0].Y, 3))));
        }

        [AvaloniaFact]
        public void BordaduraComBufferPausaFinalizaEOculta()
        {
            var t = AbrirMenu();
            t.Clicar(t.Botao("BordaduraMenu"));
            t.Clicar(t.Botao("CriarBordadura"));
            t.Clicar("BotaoIniciarBordadura");
            // The boundary goes from the origin to (100, 0). The paused sample at (500, 500) is
            // skipped, and it then continues to (100, 100) and (0, 100), a 100 m square.
            t.Amostra(1, 100, 0);
            t.Clicar(t.Botao("PausarBordadura"));
            t.Amostra(2, 500, 500);
            t.Clicar(t.Botao("PausadaBordadura"));
            t.Amostra(3, 100, 100);
            t.Amostra(4, 0, 100);
            t.Clicar(t.Botao("VoltarMenuPrincipal"));
            // Leaving while creating asks for confirmation. "Não" keeps the boundary open so it
            // can still be finalised.
            Assert.Contains("Deseja cancelar a criação da bordadura?", t.Textos());
            t.Clicar("BotaoNao");
            t.Clicar(t.Botao("FinalizarBordadura"));
            t.Clicar("BotaoSim");
            // Finalising completes asynchronously, so the test waits for `BordaduraCriada` before
            // reading the area.
            t.Esperar(() => t.Controlador.ControlBordadura.BordaduraCriada);

            // A 100 m by 100 m square is 10 000 m², shown as 1.00 ha.
            Assert.Contains("1.00 ha", t.Textos());
            var mapa = t.Achar<Mapa3DLightComponent>("Mapa3DLightComponent");
            // Orange pixels inside the map measure how much of the boundary is drawn. Hiding it
            // must remove more than half of them.
            var laranja = t.Pixels(mapa, Colors.Orange).Count;
            t.Clicar("BotaoAbrirMenuDireito");
            t.Clicar(t.Botao("VoltarMenuPrincipal"));
            t.Clicar(t.Botao("BordaduraMenu"));
            t.Clicar(t.Botao("OcultarBordadura"));
            Assert.True(t.Pixels(mapa, Colors.Orange).Count < laranja / 2);
            Assert.True(Mostrado(t, "MostrarBordadura"));
        }

        [AvaloniaFact]
        public void BandeiraMarcaMostraDirecaoEOculta()
        {
            var t = AbrirMenu();
            t.Clicar(t.Botao("BandeiraMenu"));
            // The flag is marked at the origin, where the vehicle stands after `AbrirMenu`.
            t.Clicar(t.Botao("MarcarBandeira"));
            // The vehicle is now 10 m south of the flag with heading 90. The expected distance is
            // 10.0 m and the expected flag direction is -90.
            t.Amostra(1, 0, -10, rumo: 90);
            Assert.Contains("10.0 m", t.Textos());
            Assert.Equal(-90, t.Controlador.ControlBandeira.DirecaoBandeira, 3);
            t.Clicar("BotaoFecharBandeira");

            t.Clicar(t.Botao("MostrarBandeira"));
            Assert.False(t.Controlador.ControlBandeira.ExibirImagemBandeira);
            Assert.True(Mostrado(t, "OcultarBandeira"));
        }

        [AvaloniaFact]
        public void LinhasGuardadasCarregaApagaEExibeOcultas()
        {
            var t = AbrirMenu();
            var linhas = t.Controlador.ControlLinhas.LinhasGuardadas;
            // Two stored lines through the origin, one running north and one running east.
            linhas.Add(new Linha("AB 1", TipoLinha.Reta, new[] { Terminal.Ponto(0, 0), Terminal.Ponto(0, 1) }));
            linhas.Add(new Linha("AB 2", TipoLinha.Reta, new[] { Terminal.Ponto(0, 0), Terminal.Ponto(1, 0) }));
            t.Clicar(t.Botao("PopupGerenciarAb"));
            var lista = t.Achar<ListBox>("ListaLinhasGuardadas");
            lista.SelectedIndex = 1;
            t.Clicar("BotaoCarregarLinha");
            Assert.Equal("AB 2", t.Controlador.ControlLinhas.LinhaAtual?.Nome);

            t.Clicar(t.Botao("PopupGerenciarAb"));
            lista.SelectedIndex = 0;
            t.Clicar("BotaoApagarLinha");
            t.Clicar("BotaoSim");
            // Deleting with "Sim" marks the line hidden rather than removing it. Its list item
            // stays invisible until the show-hidden check box is ticked.
            Assert.True(linhas[0].Oculta);
            Assert.False(lista.ContainerFromIndex(0)!.IsVisible);
            t.Clicar("CheckExibirLinhasOcultas");
            Assert.True(lista.ContainerFromIndex(0)!.IsVisible);
            t.Clicar("BotaoFecharGerenciarAb");
        }

        [AvaloniaFact]
        public void RealinharDeslocaCentralizaZeraEFecha()
        {
            var t = AbrirMenu();
            t.Controlador.ControlLinhas.LinhasGuardadas.Add(new Linha("AB 1", TipoLinha.Reta, new[] { Terminal.Ponto(0, 0), Terminal.Ponto(0, 1) }));
            t.Controlador.ControlLinhas.LinhaSelecionada = t.Controlador.ControlLinhas.LinhasGuardadas[0];
            t.Controlador.CarregarLinhaAbGuardadaSelecionada();
            // Zero is pressed before the sample so the line starts with no offset. The vehicle is
            // then 1 m east of it.
            t.Clicar("BotaoAbrirRealinhar");
            t.Clicar("BotaoRealinharZero");
            t.Amostra(1, 1, 0);

            // Each side step shifts the line by 0.1 m. One step right gives 0.9, and two steps
            // left give 1.1.
            t.Clicar("BotaoRealinharDireita");
            Assert.Equal(0.9, t.Controlador.Telemetria.DistanciaLinha, 3);
            t.Clicar("BotaoRealinharEsquerda");
            t.Clicar("BotaoRealinharEsquerda");
            Assert.Equal(1.1, t.Controlador.Telemetria.DistanciaLinha, 3);
            // Centre moves the line onto the vehicle, giving distance 0. Zero then clears the
            // offset, and the distance is back to 1.
            t.Clicar("BotaoRealinharCentro");
            Assert.Equal(0, t.Controlador.Telemetria.DistanciaLinha, 3);
            t.Clicar("BotaoRealinharZero");
            Assert.Equal(1, t.Controlador.Telemetria.DistanciaLinha, 3);
            t.Clicar("BotaoFecharRealinhar");
            Assert.False(t.Achar<Control>("BotaoRealinharZero").IsEffectivelyVisible);
        }

        [AvaloniaFact]
        public void VoltarAoMenuPrincipalCancelaACriacao()
        {
            var t = AbrirMenu();
            t.Clicar(t.Botao("CurvaAbMenu"));
            // Marking point A of an AB curve starts a creation, which leaving to the main menu
            // must cancel.
            t.Clicar(t.Botao("MarcarPontoACurva"));
            Assert.True(t.Controlador.ControlLinhas.CriandoLinha);

            t.Clicar(t.Botao("VoltarMenuPrincipal"));

            Assert.False(t.Controlador.ControlLinhas.CriandoLinha);
            Assert.True(Mostrado(t, "BandeiraMenu"));
            // Returning to the main menu also resets the line-type filter to `Ambos`.
            Assert.Equal(TipoLinha.Ambos, t.Controlador.ControlLinhas.MenuTipoLinhaSelecionado);
        }
    }
}
