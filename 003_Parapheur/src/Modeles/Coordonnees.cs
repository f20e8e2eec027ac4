/*
 * Holds a page position as two fractions. Each is capped at 1.0 when set (1.5 becomes 1.0), but
 * values below zero are kept, and both start at -1.0.
 */
using System;
using System.Xml.Serialization;

namespace Module.Parapheur.Modeles
{

	[Serializable]
	public class Coordonnees
	{
		private double xPourcent = -1.0;
		private double yPourcent = -1.0;

		public double XPourcent
		{
			get => xPourcent;
			set => xPourcent = Convert.ToDouble(value) > 1.0 ? 1.0 : Convert.ToDouble(value);
		}

		public double YPourcent
		{
			get => yPourcent;

			set => yPourcent = Convert.ToDouble(value) > 1.0 ? 1.0 : Convert.ToDouble(value);
		}

		
		public Coordonnees()
		{
		}

	}

}
