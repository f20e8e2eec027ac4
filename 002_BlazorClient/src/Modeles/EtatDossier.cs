/*
 * The numeric state values that records and statistics compare against.
 */
namespace Module.Template.Modeles;

public enum EtatDossier
{
    EtatA = 1,
    EtatB = 2,
    EtatC = 3,
    EtatD = 4,
}
