/*
 * Keyword value stored as text in Valeur, with JSON-ignored typed views that parse it on read and
 * rewrite it on write.
 */
using Newtonsoft.Json;

namespace Module.Parapheur.Modeles;

[Serializable]
public class MotClefContenu : ICloneable
{
	private DateTime? valeurDate;

	private int valeurInt;

	public int Identifiant { get; set; }

	public int Message { get; set; }

	public int MotClef { get; set; }

	public int Plugin { get; set; }

	public string Valeur { get; set; }

	[JsonIgnore]
	public DateTime? ValeurDate
	{
		get
		{
			// Valeur is parsed again on every read using the current culture; text that does not
			// parse gives null.
			if (DateTime.TryParse(Valeur, out var result))
			{
				valeurDate = result;
			}
			else
			{
				valeurDate = null;
			}
			return valeurDate;
		}
		set
		{
			valeurDate = value;
			// Setting null stores an empty string.
			Valeur = ((!valeurDate.HasValue) ? "" : valeurDate.Value.ToString("yyyy-MM-dd"));
		}
	}

	[JsonIgnore]
	public int ValeurInt
	{
		get
		{
			// If Valeur does not parse, the last stored number is returned, which starts at 0. For
			// example, after ValeurInt = 5 and then Valeur = "abc", the getter still returns 5.
			if (int.TryParse(Valeur, out var result))
			{
				valeurInt = result;
			}
			return valeurInt;
		}
		set
		{
			valeurInt = value;
			Valeur = valeurInt.ToString();
		}
	}

	public object Clone()
	{
		// A shallow copy is enough, because every field is a value type or a string.
		return (MotClefContenu)MemberwiseClone();
	}
}
