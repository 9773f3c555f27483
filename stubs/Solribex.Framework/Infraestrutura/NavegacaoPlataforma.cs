// Stand-in for the maker's platform service (Solribex.Framework.Infraestrutura.NavegacaoPlataforma): the program
// registers the port that ends its navigation processes.
namespace Solribex.Framework.Infraestrutura
{
    public interface IPortaNavegacao
    {
        void EncerreProcessosNavegação();
    }

    public sealed class NavegacaoPlataforma
    {
        private static readonly NavegacaoPlataforma Instancia = new();
        private IPortaNavegacao? portaPadrao;

        public static NavegacaoPlataforma ObtenhaInstancia() => Instancia;

        public IPortaNavegacao? ObtenhaPortaPadrao() => portaPadrao;

        public void RegistrePortaPadrao(IPortaNavegacao? porta) => portaPadrao = porta;
    }
}
