using System.ComponentModel;

namespace Partage.Composants.Modeles;

/// <summary>
/// Période d'une recherche sur une date.
/// </summary>
public enum CodeDate
{
    [Description("Toutes les dates")] Tous,
    [Description("Aujourd'hui")] Aujourdhui,
    [Description("7 derniers jours")] SeptDerniersJours,
    [Description("30 derniers jours")] TrenteDerniersJours,
    [Description("Année en cours")] AnneeEnCours,
    [Description("Période personnalisée")] Personnalisee
}

/// <summary>
/// Critère de date d'une recherche : une période prédéfinie ou des bornes choisies.
/// </summary>
public class RechercheConfigurationDate
{
    public CodeDate Code { get; set; }
    public DateTime? DateDebut { get; set; }
    public DateTime? DateFin { get; set; }

    public void Reset()
    {
        Code = CodeDate.Tous;
        DateDebut = null;
        DateFin = null;
    }

    /// <summary>
    /// Bornes de la période, la fin comprise jusqu'à la dernière seconde de la journée.
    /// </summary>
    public (DateTime, DateTime) ObtenirDates()
    {
        DateTime finJournee = DateTime.Today.AddDays(1).AddSeconds(-1);
        // Sans fin : la veille de la dernière date possible, car les listes ouvertes par un lien avancent la fin d'un jour.
        DateTime sansFin = DateTime.MaxValue.Date.AddDays(-1);
        return Code switch
        {
            CodeDate.Aujourdhui => (DateTime.Today, finJournee),
            CodeDate.SeptDerniersJours => (DateTime.Today.AddDays(-6), finJournee),
            CodeDate.TrenteDerniersJours => (DateTime.Today.AddDays(-29), finJournee),
            CodeDate.AnneeEnCours => (new DateTime(DateTime.Today.Year, 1, 1), finJournee),
            CodeDate.Personnalisee => (DateDebut ?? DateTime.MinValue, DateFin ?? sansFin),
            _ => (DateTime.MinValue, sansFin)
        };
    }

    public override bool Equals(object obj) =>
        obj is RechercheConfigurationDate autre && autre.Code == Code && autre.DateDebut == DateDebut && autre.DateFin == DateFin;

    public override int GetHashCode() => HashCode.Combine(Code, DateDebut, DateFin);
}
