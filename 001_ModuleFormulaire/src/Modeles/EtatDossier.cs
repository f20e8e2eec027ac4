namespace Module.Formulaire.Modeles
{
	/// <summary>
	/// Apercu reuses the value of Preparer, so the two cannot be told apart at run time.
	/// </summary>
	public enum EtatDossier
	{
		// Aucun état (page sans liste)
		Aucun = 0,
		// Préparer
		Preparer = 1,
		// Suivi
		Suivi = 2,
		// Aperçu : saisie en préparation ouverte dans la visualisation, modifiable
		Apercu = Preparer,
	}
}
