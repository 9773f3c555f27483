// Stand-in for the navigation-controller module's strings (Solribex.Maquina.Controladores.ControladorNavegacao).
namespace Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao
{
    public static class StringsNavegacao
    {
        public const string Aguarde = "Aguarde";
        public const string ApagarLinha = "Apagar linha";
        public const string ApresentacaoListaDeAlarmesComboBoxDataGridColuna1 = "Alarme";
        public const string ApresentacaoListaDeAlarmesComboBoxDataGridColuna2 = "Data";
        public const string ApresentacaoListaDeAlarmesComboBoxDataGridColuna3 = "Hora";
        public const string ApresentacaoListaDeAlarmesComboBoxDataGridColuna4 = "Prioridade";
        public const string ApresentacaoListaDeAlarmesComboBoxPlaceholder = "Filtrar";
        public const string ApresentacaoListaDeAlarmesSeletorPaginaTitulo1 = "Página";
        public const string ApresentacaoListaDeAlarmesSeletorPaginaTitulo2 = "de";
        public const string ApresentacaoListaDeAlarmesTitleList = "Lista de alarmes";
        public const string AreaContorno = "Área contorno";
        public const string AreaTrabalhada = "Área trabalhada";
        public const string Ate = "até";
        public const string CancelarBordadura = "Cancelar bordadura";
        public const string CarregandoTelemetrias = "Carregando telemetrias";
        public const string Carregar = "Carregar";
        public const string DPercorrida = "D. percorrida";
        public const string DesejaApagarLinhaSelecionada = "Deseja apagar a linha selecionada?";
        public const string DesejaCancelarCriacaoBordadura = "Deseja cancelar a criação da bordadura?";
        public const string DesejaMarcarPontoA = "Já existe uma linha. Deseja marcar um novo ponto A?";
        public const string DesejaSairDoAplicativo = "Deseja sair do aplicativo de navegação?";
        public const string DesejaSairDoAplicativoTitulo = "Sair do aplicativo";
        public const string DesejaTerminarCriarBordadura = "Deseja terminar a criação da bordadura?";
        public const string DistanciaDaLinhaM = "Distância da linha (m)";
        public const string ErroMarcandoPontoB = "Erro marcando ponto B";
        public const string Fechar = "Fechar";
        public const string ImportarArquivos = "Importar arquivos";
        public const string LegendaDosSensores = "Legenda dos sensores";
        public const string Linha = "Linha";
        public const string Livre = "Livre";
        public const string MapaTrabalho = "Mapa de trabalho";
        public const string MarcarPontoA = "Marcar ponto A";
        public const string Nao = "Não";
        public const string NaoEPossivelMarcarPontoB = "O ponto B deve estar a mais de 10 m do ponto A.";
        public const string NenhumAlarmeGerado = "Nenhum alarme gerado";
        public const string Sim = "Sim";
        public const string TempoTrabalhado = "Tempo trabalhado";
        public const string TerminarCriacaoBordadura = "Terminar bordadura";
        public const string Trabalho = "Trabalho";
        public const string VelocidadeKmH = "Velocidade (km/h)";
        public const string Voltar = "Voltar";
        public const string SemTrabalhoRegistradoTitulo = "Mapa de trabalho";
        public const string SemTrabalhoRegistrado = "Nenhum trabalho registrado para este controlador.";
        public const string Todos = "Todos";
        public const string Velocidade = "Velocidade";
        public const string DistanciaDaLinha = "Distância da linha";
        public const string RelatorioVeiculo = "Relatório do veículo";
        public const string DistanciaPercorrida = "Distância percorrida";
        public const string TempoParado = "Tempo parado";
        public const string TempoManobra = "Tempo de manobra";
        public const string ArquivoInvalido = "Arquivo inválido";
    }
}
