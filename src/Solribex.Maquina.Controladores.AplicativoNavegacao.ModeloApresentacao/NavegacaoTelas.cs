using System;
using System.Threading.Tasks;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioControlador.ModuloNavegacao.TiposControlador;

namespace Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao
{
    public enum TelaAplicativo
    {
        Guia,
        PilotoHidraulico,
        PilotoEletrico,
        ListaDeAlarmes,
        MapaTrabalho,
        RelatorioVeiculo
    }

    /// <summary>Mostra uma tela de cada vez; voltar retorna à tela anterior.</summary>
    public interface INavegacaoTelas
    {
        void Abrir(TelaAplicativo tela, IdentidadeTipoControladorNavegacao tipo);

        void Voltar();
    }

    public interface ISeletorArquivo
    {
        /// <summary>Caminho do arquivo escolhido, ou null se nada foi escolhido.</summary>
        Task<string?> SelecionarArquivoAsync(string titulo);
    }

    /// <summary>Configuração do aplicativo de navegação, lida na partida.</summary>
    public sealed class ModeloConfiguracaoAplicativoNavegacao
    {
        public TelaAplicativo TelaInicial { get; init; } = TelaAplicativo.Guia;

        public string ArquivoTelemetria { get; init; } = "";

        public TimeSpan IntervaloAmostras { get; init; } = TimeSpan.FromSeconds(1);

        public string ArquivoLog { get; init; } = "navegacao.log";
    }
}
