/*
 * Three selection codes, numbered from 0 in declared order.
 */
namespace Module.Parapheur.Modeles
{
    public enum CodeDelegation
    {
        MesDossiersEtDelegations,
        MessDossiers,
        MesDelegations
    }
}
