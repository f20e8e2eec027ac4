/*
 * Search field kinds, whose numbers are compared with Recherche.Type values.
 */
namespace Module.Facture.Modeles
{
    internal enum ChampRecherche
    {
        Date = 0,

        Operateur = 1,

        Libre = 2,

        CaseCocher = 3,

        ListeDeroulante = 4,

        DateOperateur= 5,
    }
}
