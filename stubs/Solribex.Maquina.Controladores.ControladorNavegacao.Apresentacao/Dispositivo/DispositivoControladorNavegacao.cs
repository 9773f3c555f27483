// Plain stand-in for the vehicle's navigation controller device (GNSS position, speed, heading, sections, alarms):
// it plays a telemetry file, one sample a line, to the controller model.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Avalonia.Threading;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Controladores;

namespace Solribex.Maquina.Controladores.ControladorNavegacao.Dispositivo
{
    public sealed record AlarmeDispositivo(int Codigo, string Nome, PrioridadeAlarme Prioridade);

    /// <summary>Velocidade em km/h, rumo em graus (0 = norte), seções ligadas.</summary>
    public sealed record AmostraDispositivo(DateTime DataHora, double Latitude, double Longitude, double VelocidadeKmH, double Rumo,
        IReadOnlyList<bool> Secoes, AlarmeDispositivo? Alarme = null);

    /// <summary>Arquivo de telemetria: "dataHora;latitude;longitude;velocidadeKmH;rumo;secoes[;codigo;nome;prioridade]",
    /// seções como "1101" (1 = ligada); linhas vazias e iniciadas por # são ignoradas.</summary>
    public static class LeitorTelemetria
    {
        public static List<AmostraDispositivo> Ler(string caminho)
        {
            var amostras = new List<AmostraDispositivo>();
            var numero = 0;
            foreach (var texto in File.ReadLines(caminho))
            {
                numero++;
                if (string.IsNullOrWhiteSpace(texto) || texto.TrimStart().StartsWith('#')) continue;
                amostras.Add(LerLinha(texto) ?? throw new FormatException(
                    $"{Path.GetFileName(caminho)}, linha {numero}: esperado \"dataHora;latitude;longitude;velocidade;rumo;secoes[;codigo;nome;prioridade]\""));
            }
            return amostras;
        }

        private static AmostraDispositivo? LerLinha(string texto)
        {
            var c = texto.Split(';').Select(campo => campo.Trim()).ToArray();
            var cultura = CultureInfo.InvariantCulture;
            if ((c.Length != 6 && c.Length != 9) || !DateTime.TryParse(c[0], cultura, DateTimeStyles.None, out var dataHora)
                || !double.TryParse(c[1], NumberStyles.Float, cultura, out var latitude)
                || !double.TryParse(c[2], NumberStyles.Float, cultura, out var longitude)
                || !double.TryParse(c[3], NumberStyles.Float, cultura, out var velocidade)
                || !double.TryParse(c[4], NumberStyles.Float, cultura, out var rumo) || c[5].Any(s => s is not ('0' or '1')))
                return null;
            AlarmeDispositivo? alarme = null;
            if (c.Length == 9)
            {
                if (!int.TryParse(c[6], out var codigo) || !Enum.TryParse<PrioridadeAlarme>(c[8], out var prioridade)) return null;
                alarme = new AlarmeDispositivo(codigo, c[7], prioridade);
            }
            return new AmostraDispositivo(dataHora, latitude, longitude, velocidade, rumo, c[5].Select(s => s == '1').ToList(), alarme);
        }
    }

    public sealed class DispositivoControladorNavegacao
    {
        private readonly ModeloControladorVeiculoGenerico controlador;
        private DispatcherTimer? temporizador;

        public DispositivoControladorNavegacao(ModeloControladorVeiculoGenerico controlador) => this.controlador = controlador;

        /// <summary>Toca as amostras do arquivo, uma a cada intervalo; até a primeira, o controlador carrega telemetrias, e ao fim
        /// do arquivo, ou logo num arquivo sem amostras, deixa de carregar.</summary>
        public void Iniciar(string caminhoArquivo, TimeSpan intervalo)
        {
            var amostras = new Queue<AmostraDispositivo>(LeitorTelemetria.Ler(caminhoArquivo));
            controlador.CarregandoTelemetrias = amostras.Count > 0;
            temporizador?.Stop();
            temporizador = new DispatcherTimer { Interval = intervalo };
            temporizador.Tick += (_, _) =>
            {
                if (amostras.TryDequeue(out var amostra)) controlador.ProcessarAmostra(amostra);
                else
                {
                    temporizador.Stop();
                    controlador.CarregandoTelemetrias = false;
                }
            };
            temporizador.Start();
        }

        public void Parar() => temporizador?.Stop();
    }
}
