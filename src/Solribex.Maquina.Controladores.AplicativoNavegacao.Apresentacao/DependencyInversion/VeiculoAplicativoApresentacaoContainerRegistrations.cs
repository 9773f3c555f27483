/*
 * Registers the navigation application's views with the dependency container. The constructor
 * hands the base class one nested immutable builder. That builder consumes a lazily yielded
 * sequence of transient registrations, and each of them calls WithAbstractions.
 */
using System.Collections.Generic;
using Solribex.Framework.Infraestrutura.DependencyInversion;
using Solribex.Maquina.Controladores.AplicativoNavegacao.Apresentacao.Dados;
using Solribex.Infraestrutura.Dependency;

namespace Solribex.Maquina.Controladores.AplicativoNavegacao.Apresentacao.DependencyInversion;

public sealed class VeiculoAplicativoApresentacaoContainerRegistrations: ImmutableContainerBuilder
{
  public VeiculoAplicativoApresentacaoContainerRegistrations( ): base( GetBuilders( ) )
  {
  }

  private static IEnumerable<ContainerBuilder> GetBuilders()
  {
    // Wraps all the view registrations in a single child builder, so the outer builder composes
    // exactly one.
    yield return new ImmutableContainerBuilder(GetRegistrations());
  }

  private static IEnumerable<ContainerRegistration> GetRegistrations()
  {
    yield return CreateTransient<ApresentacaoConfiguracaoVeiculoGuia>().WithAbstractions();

    yield return CreateTransient<ApresentacaoConfiguracaoVeiculoPilotoEletrico>().WithAbstractions();

    yield return CreateTransient<ApresentacaoConfiguracaoVeiculoPilotoHidraulico>().WithAbstractions();

    yield return CreateTransient<ApresentacaoRelatorioVeiculo>().WithAbstractions();

    yield return CreateTransient<ApresentacaoListaDeAlarmes>().WithAbstractions();
    
    // Fully qualified because this view lives in the Dados.MapaTrabalho namespace, which the Dados
    // using directive does not import.
    yield return CreateTransient<Solribex.Maquina.Controladores.AplicativoNavegacao.Apresentacao.Dados.MapaTrabalho.ApresentacaoMapaTrabalho>().WithAbstractions();
  }
}
