namespace Module.Formulaire.Modeles
{
	public enum EtatDossier
	{
		// Préparer
		Preparer = 1,
		// Suivi
		Suivi = 2,
	}
}
