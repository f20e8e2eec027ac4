/*
 * Serializable per-nature settings for acts: visa and signature flags, a classification plan id
 * and label, and an optional search date. Equals compares the flags, the plan fields and the date
 * but ignores Nature and NatureId. Clone returns a shallow copy through the interface.
 */
using System.Runtime.Serialization;

namespace Module.Sae.Composants.Administration.Modeles;

[Serializable]
public class ActesDroitNature : IDroitNature
{
    [DataMember(Name = "nature")]
    public string Nature { get; set; }
    
    [DataMember(Name = "natureId")]
    public int NatureId { get; set; }
    
    [DataMember(Name = "viser")]
    public bool Viser { get; set; }
    
    [DataMember(Name = "signer")]
    public bool Signer { get; set; }
    
    [DataMember(Name = "planClassementId")]
    public string PlanClassementId { get; set; }
    
    /// <summary>
    /// Starts as "Non défini" instead of null, so two fresh instances compare equal on this field.
    /// </summary>
    [DataMember(Name = "planClassementLabel")]
    public string PlanClassementLabel { get; set; } = "Non défini";

    [DataMember(Name = "dateRecherche")]
    public DateTime? DateRecherche { get; set; }

    public override bool Equals(object? obj)
    {
        ActesDroitNature value = obj as ActesDroitNature;
        if (value == null)
        {
            return false;
        }

        if (Viser != value.Viser)
        {
            return false;
        }

        if (Signer != value.Signer)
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

        // A null date is replaced by the same fallback date on both sides. So null equals null,
        // and null also equals an explicit value set to that fallback date.
        if (DateTime.Compare(DateRecherche ?? new DateTime(1900, 1, 1), value.DateRecherche ?? new DateTime(1900, 1, 1)) != 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// MemberwiseClone copies the fields one level deep. The copy is returned as the interface, so
    /// callers cast back to reach Viser and Signer.
    /// </summary>
    public IDroitNature Clone()
    {
        return MemberwiseClone() as ActesDroitNature;
    }
}
