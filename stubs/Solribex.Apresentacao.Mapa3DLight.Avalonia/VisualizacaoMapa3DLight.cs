// Plain stand-in for the maker's 3D map renderer (Solribex.Apresentacao.Mapa3DLight.Avalonia): the static access to
// the maps on screen. The stand-in draws flat, from above.
using System.Collections.Generic;

namespace Solribex.Apresentacao.Mapa3DLight.Avalonia
{
    public static class VisualizacaoMapa3DLight
    {
        private static readonly List<Mapa3DLightComponent> Mapas = new();

        /// <summary>Recarrega a câmera de todo mapa que está numa árvore visual.</summary>
        public static void RecarregarAnimacaoCamera()
        {
            Mapa3DLightComponent[] mapas;
            lock (Mapas)
                mapas = Mapas.ToArray();

            foreach (var mapa in mapas)
                mapa.RecarregarCamera();
        }

        internal static void Registrar(Mapa3DLightComponent mapa)
        {
            lock (Mapas)
            {
                if (!Mapas.Contains(mapa))
                    Mapas.Add(mapa);
            }
        }

        internal static void Remover(Mapa3DLightComponent mapa)
        {
            lock (Mapas)
                Mapas.Remove(mapa);
        }
    }
}
