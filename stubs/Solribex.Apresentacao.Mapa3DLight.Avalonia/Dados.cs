// Stand-in for the maker's map messages (Solribex.Mapa.Mensagens.Mapas.Dados): points of the map surface, geographic
// points and the WGS84 measures that turn one into the other (metres per degree; a degree of longitude shrinks with
// the cosine of the latitude of a reference parallel, so map metres are true metres near where they lie).
using System;

namespace Solribex.Mapa.Mensagens.Mapas.Dados
{
    /// <summary>Ponto da superfície do mapa, em metros (X para leste, Y para norte).</summary>
    public sealed record PontoMapa(double X, double Y)
    {
        public double DistanciaAte(PontoMapa outro) => Math.Sqrt(Math.Pow(outro.X - X, 2) + Math.Pow(outro.Y - Y, 2));

        public static PontoGeografico operator /(PontoMapa ponto, MedidasMundial medidas)
        {
            var latitude = ponto.Y / medidas.MetrosPorGrauLatitude;
            return new(ponto.X / medidas.MetrosPorGrauLongitudeNa(medidas.ParaleloReferencia ?? latitude), latitude);
        }
    }

    /// <summary>Ponto geográfico, em graus.</summary>
    public sealed record PontoGeografico(double Longitude, double Latitude)
    {
        public static PontoMapa operator *(PontoGeografico ponto, MedidasMundial medidas) =>
            new(ponto.Longitude * medidas.MetrosPorGrauLongitudeNa(medidas.ParaleloReferencia ??= ponto.Latitude),
                ponto.Latitude * medidas.MetrosPorGrauLatitude);
    }

    /// <summary>Metros por grau de longitude (no equador) e de latitude.</summary>
    public sealed record MedidasMundial(double MetrosPorGrauLongitude, double MetrosPorGrauLatitude)
    {
        /// <summary>
        /// Latitude do primeiro ponto geográfico convertido: nela se medem os graus de longitude, e perto dela os metros do mapa
        /// são metros verdadeiros. O cosseno da latitude de cada ponto inclinaria os meridianos longe do meridiano zero.
        /// </summary>
        internal double? ParaleloReferencia;

        internal double MetrosPorGrauLongitudeNa(double latitude) => MetrosPorGrauLongitude * Math.Cos(latitude * Math.PI / 180);
    }

    public sealed class Datum
    {
        private Datum(double semiEixoMaior) =>
            MedidasMundial = new MedidasMundial(semiEixoMaior * Math.PI / 180, semiEixoMaior * Math.PI / 180);

        /// <summary>WGS84: semi-eixo maior de 6 378 137 m.</summary>
        public static Datum Wgs84 { get; } = new(6378137.0);

        public MedidasMundial MedidasMundial { get; }
    }
}
