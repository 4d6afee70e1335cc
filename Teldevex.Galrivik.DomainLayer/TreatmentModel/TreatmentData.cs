using System;
using System.Collections.Generic;
using System.Data;
using System.Xml.Serialization;

namespace Teldevex.Galrivik.DomainLayer.TreatmentModel
{
	/// <summary>
	/// A thinning of a treatment program: the period it is done in and the share (a fraction) of the
	/// stems it removes.
	/// </summary>
	public class TreatmentData
	{
		public TreatmentData()
		{
		}

		/// <summary>
		/// From a row of the result tables, with the columns Period and Share.
		/// </summary>
		public TreatmentData(DataRow row)
		{
			Period = Convert.ToInt32(row["Period"]);
			Share = Convert.ToDouble(row["Share"]);
		}

		[XmlAttribute] public int Period { get; set; }
		[XmlAttribute] public double Share { get; set; }
	}

	public class TreatmentEventArgs : EventArgs
	{
		public TreatmentEventArgs(List<TreatmentData> treatments) => Treatments = treatments;
		public List<TreatmentData> Treatments { get; }
	}
}
