/*
 * Shared shape of a per-nature setting, so the acts and parapheur variants can be handled and
 * copied alike through Clone.
 */
namespace Module.Sae.Composants.Administration.Modeles;

public interface IDroitNature
{
    string Nature { get; set; }
    int NatureId { get; set; }
    string PlanClassementId { get; set; }
    string PlanClassementLabel { get; set; }
    DateTime? DateRecherche { get; set; }
    
    public IDroitNature Clone();
}
