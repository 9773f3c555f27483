// Stand-in for the maker's 3D map renderer (Solribex.Apresentacao.Mapa3DLight.Avalonia): what the presentation
// models ask of the map. It draws flat, from above.
using System.Collections.Generic;
using Avalonia.Media;
using Solribex.Mapa.Mensagens.Mapas.Dados;

namespace Solribex.Apresentacao.Mapa3DLight.Avalonia
{
    public enum TipoElementoMapa
    {
        Pontos,
        Linha,
        Poligono
    }

    /// <summary>Um desenho do mapa: pontos, linha aberta ou polígono fechado, numa cor.</summary>
    public sealed record ElementoMapa(IReadOnlyList<PontoMapa> Pontos, Color Cor, TipoElementoMapa Tipo);

    /// <summary>Resultado de uma consulta ao mapa.</summary>
    public sealed record Realimentacao<T>(bool Sucesso, T? Resultado) where T : class;

    public interface IMapa
    {
        void AumentarZoom();

        void DiminuirZoom();

        void AlternarPerspectiva();

        void DefinirModoNavegacao(bool ativo);

        void Centralizar(PontoMapa ponto);

        /// <summary>Posição e rumo (graus, 0 = norte, sentido horário) do veículo; no modo navegação a câmera o segue.</summary>
        void DefinirVeiculo(PontoMapa posicao, double rumo);

        /// <summary>Substitui o que a camada desenha.</summary>
        void DefinirCamada(string nome, IReadOnlyList<ElementoMapa> elementos);
    }
}
