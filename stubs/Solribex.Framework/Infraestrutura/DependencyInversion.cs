// Stand-in for the maker's dependency-inversion framework (Solribex.Framework.Infraestrutura.DependencyInversion,
// Solribex.Infraestrutura.Dependency), handed on to Microsoft.Extensions.DependencyInjection.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Solribex.Infraestrutura.Dependency;

namespace Solribex.Infraestrutura.Dependency
{
    /// <summary>Um registro de tipo no container.</summary>
    public sealed class ContainerRegistration
    {
        private readonly Type implementacao;
        private readonly ServiceLifetime tempoDeVida;
        private bool comAbstracoes;

        internal ContainerRegistration(Type implementacao, ServiceLifetime tempoDeVida)
        {
            this.implementacao = implementacao;
            this.tempoDeVida = tempoDeVida;
        }

        /// <summary>Registra também as interfaces e classes base do tipo.</summary>
        public ContainerRegistration WithAbstractions()
        {
            comAbstracoes = true;
            return this;
        }

        internal void Registrar(IServiceCollection servicos)
        {
            servicos.Add(new ServiceDescriptor(implementacao, implementacao, tempoDeVida));
            if (!comAbstracoes) return;
            var abstracoes = implementacao.GetInterfaces().Where(i => !i.IsGenericTypeDefinition && i.Namespace?.StartsWith("System") != true);
            foreach (var abstracao in abstracoes)
                servicos.Add(new ServiceDescriptor(abstracao, sp => sp.GetRequiredService(implementacao), tempoDeVida));
        }
    }

    /// <summary>Acesso global ao provedor de serviços montado na partida do programa.</summary>
    public sealed class ServiceProviderCore
    {
        private readonly IServiceProvider provedor;

        private ServiceProviderCore(IServiceProvider provedor) => this.provedor = provedor;

        public static ServiceProviderCore ServiceProvider { get; private set; } = new(new ServiceCollection().BuildServiceProvider());

        public static void Inicializar(IServiceProvider provedor) => ServiceProvider = new ServiceProviderCore(provedor);

        public T? GetService<T>() => provedor.GetService<T>();
    }
}

namespace Solribex.Framework.Infraestrutura.DependencyInversion
{
    /// <summary>Conjunto de registros que monta um container.</summary>
    public abstract class ContainerBuilder
    {
        protected static ContainerRegistration CreateTransient<T>() where T : class => new(typeof(T), ServiceLifetime.Transient);

        public abstract void Registrar(IServiceCollection servicos);
    }

    public class ImmutableContainerBuilder : ContainerBuilder
    {
        private readonly IReadOnlyList<ContainerBuilder> builders = Array.Empty<ContainerBuilder>();
        private readonly IReadOnlyList<ContainerRegistration> registros = Array.Empty<ContainerRegistration>();

        public ImmutableContainerBuilder(IEnumerable<ContainerBuilder> builders) => this.builders = builders.ToList();

        public ImmutableContainerBuilder(IEnumerable<ContainerRegistration> registros) => this.registros = registros.ToList();

        public override void Registrar(IServiceCollection servicos)
        {
            foreach (var builder in builders) builder.Registrar(servicos);
            foreach (var registro in registros) registro.Registrar(servicos);
        }
    }
}
