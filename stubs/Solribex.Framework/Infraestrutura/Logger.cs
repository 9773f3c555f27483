// Stand-in for the maker's logging service (Solribex.Framework.Infraestrutura.ILogger): writes a local log file;
// "sending" the log moves it to the folder of sent logs beside it.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Solribex.Framework.Infraestrutura
{
    public interface ILogger : IDisposable
    {
        void Informacao(string mensagem);

        void Erro(Exception excecao);

        /// <summary>Fecha o log e o envia; verdadeiro quando enviado.</summary>
        Task<bool> FecharEEnviarLogsAsync();
    }

    public sealed class LoggerArquivo : ILogger
    {
        private static readonly object Trava = new();
        private StreamWriter? escritor;

        public LoggerArquivo(string caminhoArquivo) => CaminhoArquivo = caminhoArquivo;

        public string CaminhoArquivo { get; }

        public string PastaEnviados => Path.Combine(Path.GetDirectoryName(Path.GetFullPath(CaminhoArquivo))!, "enviados");

        public void Informacao(string mensagem) => Escrever("INFO", mensagem);

        public void Erro(Exception excecao) => Escrever("ERRO", excecao.ToString());

        public Task<bool> FecharEEnviarLogsAsync()
        {
            lock (Trava)
            {
                Dispose();
                if (!File.Exists(CaminhoArquivo)) return Task.FromResult(false);
                Directory.CreateDirectory(PastaEnviados);
                var destino = Path.Combine(PastaEnviados, $"{DateTime.Now:yyyyMMdd-HHmmss-fff}-{Path.GetFileName(CaminhoArquivo)}");
                File.Move(CaminhoArquivo, destino);
                return Task.FromResult(true);
            }
        }

        public void Dispose()
        {
            lock (Trava)
            {
                escritor?.Dispose();
                escritor = null;
            }
        }

        private void Escrever(string nivel, string mensagem)
        {
            lock (Trava)
            {
                escritor ??= new StreamWriter(CaminhoArquivo, append: true) { AutoFlush = true };
                escritor.WriteLine($"{DateTime.Now:O} {nivel} {mensagem}");
            }
        }
    }
}
