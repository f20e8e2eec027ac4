using System.ComponentModel;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using Humanizer;

namespace Partage.Helpers;

public static class RandomUtils
{
    /// <summary>
    /// Entier au hasard entre min (inclus) et max (exclu).
    /// </summary>
    public static int GenererInt(int min, int max) => Random.Shared.Next(min, max);
}

public static class DateUtils
{
    private static readonly CultureInfo francais = new("fr-FR");

    /// <summary>
    /// Date en texte lisible (« il y a 2 heures ») ; le texte reçu est rendu tel quel s'il n'est pas une date.
    /// </summary>
    public static string DateHumanize(string date) =>
        DateTime.TryParse(date, francais, DateTimeStyles.None, out DateTime valeur) ? valeur.Humanize(utcDate: false, culture: francais) : date;
}

public static class EnumUtils
{
    /// <summary>
    /// Texte de l'attribut [Description] d'une valeur d'énumération, sinon son nom.
    /// </summary>
    public static string ToDescription(this Enum valeur) =>
        valeur.GetType().GetField(valeur.ToString())?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? valeur.ToString();
}

public static class PropertyUtils
{
    /// <summary>
    /// Nom de la propriété désignée par l'expression (() => objet.Propriete).
    /// </summary>
    public static string GetPropertyName<T>(Expression<Func<T>> expression) =>
        expression.Body is MemberExpression membre ? membre.Member.Name : throw new ArgumentException("L'expression doit désigner une propriété.", nameof(expression));
}
