/*
 * Reads an optional start screen and an optional telemetry file path from the arguments. When the
 * file is not given, it falls back to Telemetria/exemplo.csv under the application folder. An
 * unknown screen or a missing file writes a message to standard error and exits with code 2.
 * Otherwise it stores both values in App.Configuracao, sends Trace output to standard error, and
 * returns the desktop app's exit code.
 */
using System;
using System.Diagnostics;
using System.IO;
using Avalonia;
using Avalonia.Logging;
using Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao;

namespace Solribex.Maquina.Controladores.AplicativoNavegacao
{
    public static class Program
    {
        /// <summary>Argumentos: [tela inicial] [arquivo de telemetria].</summary>
        [STAThread]
        public static int Main(string[] args)
        {
            TelaAplicativo tela = TelaAplicativo.Guia;
            // TryParse is case-sensitive and also accepts numbers. IsDefined rejects a number with
            // no member, such as "9", while "1" is accepted as PilotoHidraulico.
            if (args.Length > 0 && (!Enum.TryParse(args[0], out tela) || !Enum.IsDefined(tela)))
            {
                Console.Error.WriteLine($"Tela desconhecida: {args[0]}. Telas: {string.Join(", ", Enum.GetNames<TelaAplicativo>())}");
                return 2;
            }
            var arquivo = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "Telemetria", "exemplo.csv");
            if (!File.Exists(arquivo))
            {
                Console.Error.WriteLine($"Arquivo de telemetria não encontrado: {arquivo}");
                return 2;
            }
            App.Configuracao = new ModeloConfiguracaoAplicativoNavegacao { TelaInicial = tela, ArquivoTelemetria = arquivo };
            Trace.Listeners.Add(new TextWriterTraceListener(Console.Error));
            Trace.AutoFlush = true;
            return BuildAvaloniaApp().StartWithClassicDesktopLifetime(args);
        }

        public static AppBuilder BuildAvaloniaApp() =>
            AppBuilder.Configure<App>().UsePlatformDetect().LogToTrace(LogEventLevel.Warning);
    }
}
