/*
 * Dashboard entry for one dossier state: the state index, a label and a count-like value, with an
 * icon looked up from the index. Only four states get an icon; ICloneable lets a caller copy an
 * entry before changing it.
 */
using System;
using Module.Actes.Helpers;
using Module.Actes.Modeles;

namespace Module.Actes.TableauDeBord.Modeles;

public class ActesTableauDeBord : ICloneable
{
    /// <summary>
    /// Index correspondant à l'énumération de l'état du dossier.
    /// </summary>
    public int Index { get; set; }
    public string Libelle { get; set; }
    public int Valeur { get; set; }
    /// <summary>
    /// Computed on every read from Index, so changing Index changes the icon without any other
    /// update.
    /// </summary>
    public string Icon
    {
        get
        {
            // Each of the two server-liberatoire waiting states borrows the icon of a different
            // state. Both cancellation states use their own icon, and any other index yields an
            // empty string.
            return Index switch
            {
                (int)EtatDossier.EnAttenteVisaServeurLiberatoire => Etat.ObtenirIcone(EtatDossier.ATeleverEncours),
                (int)EtatDossier.EnAttenteSignatureServeurLiberatoire => Etat.ObtenirIcone(EtatDossier.ATeleverErreur),
                (int)EtatDossier.AnnuleSucces => Helpers.Etat.ObtenirIcone(EtatDossier.AnnuleSucces),
                (int)EtatDossier.AnnuleErreur => Helpers.Etat.ObtenirIcone(EtatDossier.AnnuleErreur),
                _ => string.Empty
            };
        }
    }

    public object Clone()
    {
        // MemberwiseClone makes a shallow copy; since all fields are ints and strings, the copy
        // can be changed without affecting the original.
        return MemberwiseClone();
    }
}
