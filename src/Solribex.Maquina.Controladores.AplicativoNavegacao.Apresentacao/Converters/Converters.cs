/*
 * Value converters for Avalonia bindings. One multi-value converter reports whether every bound
 * input holds a value, one maps a sensor name to its unit label, and one turns a selected name
 * into a visibility flag.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Avalonia;
using Avalonia.Data.Converters;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao;

namespace Solribex.Maquina.Controladores.AplicativoNavegacao.Apresentacao.Converters
{
    /// <summary>Verdadeiro quando todos os valores recebidos estão definidos.</summary>
    public sealed class AllFieldsValidConverter : IMultiValueConverter
    {
        /// <summary>
        /// Returns true only when no value is null, unset or an empty string. Whitespace strings
        /// count as filled, and an empty values list yields true because All holds vacuously.
        /// </summary>
        public object? Convert(IList<object?> values, Type targetType, object? parameter, CultureInfo culture) =>
            values.All(valor => valor is not null && valor != AvaloniaProperty.UnsetValue && valor is not string { Length: 0 });
    }

    /// <summary>A unidade do sensor pelo nome.</summary>
    public sealed class SensorToUnitConverter : IValueConverter
    {
        /// <summary>
        /// Matches the two sensor-name constants exactly; any other value, null included, gives an
        /// empty unit.
        /// </summary>
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value switch
        {
            StringsNavegacao.Velocidade => "km/h",
            StringsNavegacao.DistanciaDaLinha => "m",
            _ => ""
        };

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>Visível quando há um item escolhido.</summary>
    public sealed class VisibilidadeSensorConverter : IValueConverter
    {
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value is string { Length: > 0 };

        public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
