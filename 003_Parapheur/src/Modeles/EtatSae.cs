/*
 * Maps archiving transfer states to labels, tooltips, SVG icon markup and MudBlazor colours for
 * display. Integer states are parsed into EtatSaeEnum. Cloture and Erreur get their own output,
 * and every other parsed state is shown as waiting for archiving. ObtenirTooltipPourSuivi instead
 * takes a text state and compares it case-insensitively against fixed words. The public
 * TransfertSae overload passes the transfer's state, update date and error to the private
 * overload.
 */
using MudBlazor;
using Partage.Helpers;

namespace Module.Parapheur.Modeles;

public static class EtatSae
{
	public static string ObtenirDescription(int etat)
	{
		// If parsing fails, the enum's description for Erreur is returned instead of a resource
		// string.
		if (!Enum.TryParse<EtatSaeEnum>(etat.ToString(), out var result))
		{
			return EnumUtils.ToDescription(EtatSaeEnum.Erreur);
		}
		return result switch
		{
			EtatSaeEnum.Cloture => Resources.SaeDossierArchive, 
			EtatSaeEnum.Erreur => Resources.Erreur, 
			_ => Resources.SaeEnAttenteArchivage, 
		};
	}

	public static string ObtenirTooltipPourSuivi(string etat, string erreur)
	{
		// etat must not be null, because ToLower is called on it directly; "CLOSED" and "closed"
		// both match.
		switch (etat.ToLower())
		{
		case "closed":
			return Resources.SaeDossierArchive;
		case "erreur":
			if (string.IsNullOrEmpty(erreur))
			{
				return Resources.Erreur;
			}
			return Resources.Erreur + " : " + erreur;
		default:
			return Resources.SaeEnAttenteArchivage;
		}
	}

	public static string ObtenirTooltipPourEtatExterne(TransfertSae transfert)
	{
		return ObtenirTooltipPourEtatExterne(transfert.Etat, transfert.DateMiseAjour, transfert.Erreur);
	}

	/// <summary>
	/// Unlike the tracking tooltip, a non-empty error is returned on its own, without the Erreur
	/// prefix.
	/// </summary>
	private static string ObtenirTooltipPourEtatExterne(int etat, DateTime? date = null, string erreur = "")
	{
		if (!Enum.TryParse<EtatSaeEnum>(etat.ToString(), out var result))
		{
			return EnumUtils.ToDescription(EtatSaeEnum.Erreur);
		}
		switch (result)
		{
		case EtatSaeEnum.Cloture:
			if (date.HasValue)
			{
				// The date has a value here, so its short form in the current culture fills the
				// resource's placeholder.
				return string.Format(Resources.SaeDossierArchiveLe, date?.ToShortDateString());
			}
			return Resources.SaeDossierArchive;
		case EtatSaeEnum.Erreur:
			if (string.IsNullOrEmpty(erreur))
			{
				return Resources.Erreur;
			}
			return erreur;
		default:
			return Resources.SaeEnAttenteArchivage;
		}
	}

	public static string ObtenirIconePourEtat(int etat)
	{
		if (!Enum.TryParse<EtatSaeEnum>(etat.ToString(), out var result))
		{
			// This is the same markup as the Erreur case below.
			return "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>";
		}
		return result switch
		{
			EtatSaeEnum.Cloture => "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M9 16.17L4.83 12l-1.42 1.41L9 19 21 7l-1.41-1.41z\"/>", 
			EtatSaeEnum.Erreur => "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>", 
			_ => "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M6 2v6h.01L6 8.01 10 12l-4 4 .01.01H6V22h12v-5.99h-.01L18 16l-4-4 4-3.99-.01-.01H18V2H6zm10 14.5V20H8v-3.5l4-4 4 4zm-4-5l-4-4V4h8v3.5l-4 4z\"/>", 
		};
	}

	public static Color ObtenirCouleur(int etat)
	{
		// The cast is not validated, so values outside the listed members fall to the default
		// branch.
		return ObtenirCouleur((EtatSaeEnum)etat);
	}

	public static Color ObtenirCouleur(EtatSaeEnum etat)
	{
		return etat switch
		{
			EtatSaeEnum.Cloture => Color.Success, 
			EtatSaeEnum.Erreur => Color.Error, 
			EtatSaeEnum.Inconnu => Color.Error, 
			EtatSaeEnum.Cree => Color.Default, 
			EtatSaeEnum.Demande => Color.Default, 
			EtatSaeEnum.EnAttenteValidation => Color.Default, 
			EtatSaeEnum.Valide => Color.Default, 
			EtatSaeEnum.AEnlever => Color.Default, 
			EtatSaeEnum.Enleve => Color.Default, 
			EtatSaeEnum.ARanger => Color.Default, 
			EtatSaeEnum.EnAttenteDeCloture => Color.Default, 
			_ => Color.Default, 
		};
	}
}
