// Stand-in for the navigation-controller module's converters (Solribex.Maquina.Controladores.ControladorNavegacao.Apresentacao.Converters).
using System;
using System.Collections.Generic;
using System.Globalization;
using Avalonia.Data.Converters;
using Avalonia.Media;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Controladores;

namespace Solribex.Maquina.Controladores.ControladorNavegacao.Apresentacao.Converters
{
    public static class ConvertersGuia
    {
        public static readonly IValueConverter FloatHectareToFloatConverter =
            new FuncValueConverter<double, string>(hectares => hectares.ToString("F2", CultureInfo.CurrentCulture) + " ha");

        public static readonly IValueConverter FloatKilometerToFloatConverter =
            new FuncValueConverter<double, string>(quilometros => quilometros.ToString("F2", CultureInfo.CurrentCulture) + " km");

        public static readonly IValueConverter SecondToHourToStringConverter =
            new FuncValueConverter<double, string>(segundos => TimeSpan.FromSeconds(Math.Floor(segundos)).ToString(@"hh\:mm\:ss"));

        public static readonly IValueConverter PrioridadeToBackgroundConverter =
            new FuncValueConverter<PrioridadeAlarme, IBrush>(prioridade => prioridade switch
            {
                PrioridadeAlarme.Alta => Brushes.Red,
                PrioridadeAlarme.Media => Brushes.Orange,
                _ => Brushes.Yellow
            });

        public static readonly IValueConverter PrioridadeToForegroundConverter =
            new FuncValueConverter<PrioridadeAlarme, IBrush>(prioridade => prioridade == PrioridadeAlarme.Alta ? Brushes.White : Brushes.Black);
    }

    public sealed class ConverterColorToBrush : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
            value is Color cor ? new SolidColorBrush(cor) : null;

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
            (value as ISolidColorBrush)?.Color;
    }

    /// <summary>Velocidade (m/s) e unidade de velocidade: a velocidade na unidade.</summary>
    public sealed class VelocidadeConverter : IMultiValueConverter
    {
        public object? Convert(IList<object?> values, Type targetType, object? parameter, CultureInfo culture)
        {
            if (values.Count < 2 || values[0] is not double metrosPorSegundo || values[1] is not UnidadeVelocidade unidade)
                return 0.0;
            return unidade == UnidadeVelocidade.Mph ? metrosPorSegundo * 2.236936 : metrosPorSegundo * 3.6;
        }
    }
}
