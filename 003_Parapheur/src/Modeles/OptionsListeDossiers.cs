/*
 * Boolean switches for the folder list, implementing IOptions. Eleven start true. Delegation,
 * EtapeEnCours, EtapesRealisees, EtapesSuivantes, EtatDossier and Pes start false, so a new
 * instance turns on only the eleven.
 */
using Partage.Composants.Modeles;

namespace Module.Parapheur.Modeles;

public class OptionsListeDossiers : IOptions
{
	public bool DateCreation { get; set; } = true;

	public bool Delegation { get; set; }

	public bool EtapeEnCours { get; set; }

	public bool EtapesRealisees { get; set; }

	public bool EtapesSuivantes { get; set; }

	public bool EtatDossier { get; set; }

	public bool DateLimite { get; set; } = true;

	public bool Informations { get; set; } = true;

	public bool Modele { get; set; } = true;

	public bool Nature { get; set; } = true;

	public bool Nom { get; set; } = true;

	public bool Pes { get; set; }

	public bool Redacteur { get; set; } = true;

	public bool Referent { get; set; } = true;

	public bool Responsable { get; set; } = true;

	public bool Selection { get; set; } = true;

	public bool LibelleServiceEmetteur { get; set; } = true;
}
