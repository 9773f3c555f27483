// Stand-in for the maker's framework (Solribex.Framework): the empty result type and the task helpers.
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Solribex
{
    /// <summary>Tipo sem valor, para parâmetros e resultados de apresentações que não os têm.</summary>
    public sealed class Void
    {
        private Void() { }
    }

    public static class TarefaExtensoes
    {
        /// <summary>Aguarda a tarefa voltando ao contexto de sincronização (thread da interface).</summary>
        public static ConfiguredTaskAwaitable WithSync(this Task tarefa) => tarefa.ConfigureAwait(true);

        public static ConfiguredTaskAwaitable<T> WithSync<T>(this Task<T> tarefa) => tarefa.ConfigureAwait(true);

        /// <summary>Dispara a tarefa sem aguardar nem voltar ao contexto de sincronização.</summary>
        public static ConfiguredTaskAwaitable NoSync(this Task tarefa) => tarefa.ConfigureAwait(false);
    }
}
