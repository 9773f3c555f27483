// Stand-in for the maker's registry service (Solribex.Maquina.Cadastro...ModuloNavegacao.TiposControlador).
namespace Solribex.Maquina.Cadastro.ServicoAplicacao.DominioControlador.ModuloNavegacao.TiposControlador
{
    /// <summary>Tipo de controlador de navegação de que uma tela de dados trata.</summary>
    public enum IdentidadeTipoControladorNavegacao
    {
        Guia,
        PilotoHidraulico,
        PilotoEletrico
    }
}
