/*
 * Checks that every application screen opens with its view as the window content and its own
 * presentation model bound to that view, and that the entry point returns exit code 2 when given a
 * telemetry file that does not exist.
 */
using Avalonia.Headless.XUnit;
using Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao;
using Xunit;

namespace Solribex.Maquina.Controladores.AplicativoNavegacao.Tests
{
    public class ComposicaoTests
    {
        [AvaloniaTheory]
        [InlineData(TelaAplicativo.Guia, "ModeloApresentacaoConfiguracaoVeiculoGuia")]
        [InlineData(TelaAplicativo.PilotoHidraulico, "ModeloApresentacaoConfiguracaoVeiculoPilotoHidraulico")]
        [InlineData(TelaAplicativo.PilotoEletrico, "ModeloApresentacaoConfiguracaoVeiculoPilotoEletrico")]
        [InlineData(TelaAplicativo.ListaDeAlarmes, "ModeloApresentacaoListaDeAlarmes")]
        [InlineData(TelaAplicativo.MapaTrabalho, "ModeloApresentacaoMapaTrabalho")]
        [InlineData(TelaAplicativo.RelatorioVeiculo, "ModeloApresentacaoRelatorioVeiculo")]
        public void CadaTelaAbreComSeuModelo(TelaAplicativo tela, string modelo)
        {
            var terminal = new Terminal(tela);

            Assert.Same(terminal.Tela, terminal.Janela.Content);
            Assert.Equal(modelo, terminal.Modelo.GetType().Name);
            // The view's Modelo property is read through reflection; a view without that property
            // makes GetProperty return null, so the test fails with a null reference instead of a
            // failed assertion.
            Assert.Equal(terminal.Modelo, terminal.Tela.GetType().GetProperty("Modelo")!.GetValue(terminal.Tela));
        }

        /// <summary>
        /// This runs as a plain xUnit fact rather than on the Avalonia headless dispatcher, because
        /// it only calls Program.Main and checks the code it returns.
        /// </summary>
        [Xunit.Fact]
        public void ArquivoDeTelemetriaInexistenteSaiCom2() =>
            Assert.Equal(2, Program.Main(new[] { "Guia", "/nao/existe/telemetria.csv" }));
    }
}
