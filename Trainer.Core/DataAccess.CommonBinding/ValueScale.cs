/*
 * Describes a display range, unit and number format (default "F1") for a tag value, with a linear
 * rescaling helper.
 */
using System;

namespace DataAccess.CommonBinding
{
	[Serializable]
	public sealed class ValueScale
	{
		public double Maximum { get; set; }
		public double Minimum { get; set; }
		public string MeasureUnit { get; set; }
		public string Format { get; set; }

		public ValueScale()
		{
			Maximum = 0.0;
			Minimum = 0.0;
			MeasureUnit = string.Empty;
			Format = "F1";
		}

		public ValueScale Copy()
		{
			return new ValueScale
			{
				Maximum = Maximum,
				Minimum = Minimum,
				MeasureUnit = MeasureUnit,
				Format = Format
			};
		}

		/// <summary>
		/// Maps input linearly from one range to another. For example, ToScale(5, 0, 10, 0, 100)
		/// gives 0 + 100 / 10 × 5 = 50. If inputMin equals inputMax, the double division gives
		/// Infinity or NaN.
		/// </summary>
		public static double ToScale(double input, double inputMin, double inputMax, double outputMin, double outputMax)
		{
			return outputMin + (outputMax - outputMin) / (inputMax - inputMin) * (input - inputMin);
		}
	}
}
