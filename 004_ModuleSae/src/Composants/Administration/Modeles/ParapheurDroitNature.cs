/*
 * Serializable per-nature settings for the parapheur. There are five boolean flags, for the main
 * document, annexes, proof report, signature report and circulation sheet, plus a classification
 * plan id and label and an optional search date. Equals compares all of these but not Nature or
 * NatureId. Clone returns a shallow copy typed as the interface.
 */
using System.Runtime.Serialization;

namespace Module.Sae.Composants.Administration.Modeles;

[Serializable]
public class ParapheurDroitNature : IDroitNature
{
    [DataMember(Name = "nature")]
    public string Nature { get; set; }
    
    [DataMember(Name = "natureId")]
    public int NatureId { get; set; }
    
    [DataMember(Name = "documentPrincipal")]
    public bool DocumentPrincipal { get; set; }
    
    [DataMember(Name = "annexes")]
    public bool Annexes { get; set; }

    [DataMember(Name = "rapportPreuve")]
    public bool RapportPreuve { get; set; }
    
    [DataMember(Name = "rapportSignature")]
    public bool RapportSignature { get; set; }
    
    [DataMember(Name = "ficheCirculation")]
    public bool FicheCirculation { get; set; }
    
    [DataMember(Name = "planClassementId")]
    public string PlanClassementId { get; set; }
    
    [DataMember(Name = "planClassementLabel")]
    public string PlanClassementLabel { get; set; } = "Non défini";

    [DataMember(Name = "dateRecherche")]
    public DateTime? DateRecherche { get; set; }

    /// <summary>
    /// Two instances for different natures compare equal when their flags, plan fields and date
    /// match, because NatureId and Nature are not checked. A null or non-parapheur argument returns
    /// false.
    /// </summary>
    public override bool Equals(object? obj)
    {
        ParapheurDroitNature value = obj as ParapheurDroitNature;
        if (value == null)
        {
            return false;
        }

        if (DocumentPrincipal != value.DocumentPrincipal)
        {
            return false;
        }

        if (Annexes != value.Annexes)
        {
            return false;
        }

        if (RapportPreuve != value.RapportPreuve)
        {
            return false;
        }

        if (RapportSignature != value.RapportSignature)
        {
            return false;
        }

        if (FicheCirculation != value.FicheCirculation)
        {
            return false;
        }

        if (PlanClassementId != value.PlanClassementId)
        {
            return false;
        }

        if (PlanClassementLabel != value.PlanClassementLabel)
        {
            return false;
        }

        // Null dates on either side are mapped to the same fallback date before comparing. So null
        // matches null, and also matches a date explicitly set to that fallback.
        if (DateTime.Compare(DateRecherche ?? new DateTime(1900, 1, 1), value.DateRecherche ?? new DateTime(1900, 1, 1)) != 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// MemberwiseClone copies every field one level deep. Strings are shared, and the flags and
    /// date are copied by value.
    /// </summary>
    public IDroitNature Clone()
    {
        return MemberwiseClone() as ParapheurDroitNature;
    }
}
