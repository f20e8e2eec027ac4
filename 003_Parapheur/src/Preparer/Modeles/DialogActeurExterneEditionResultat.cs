/*
 * Wraps a single EtapeActeurExterne as the result of an edit dialog.
 */
using Module.Parapheur.Modeles;

namespace Module.Parapheur.Preparer.Modeles;

public class DialogActeurExterneEditionResultat
{
	public EtapeActeurExterne ActeurExterne { get; set; }
}
