using System;

namespace IXNENOR.SP2007 {
	/// <summary>
	/// Class containing information about a unit.
	/// </summary>
	[Serializable]
	public class UnitInfo
	{
		/// <summary>
		/// Gets or sets the code of the unit.
		/// </summary>
		/// <value>The code.</value>
		public string Code { get; set; }
		/// <summary>
		/// Gets or sets the name of the unit.
		/// </summary>
		/// <value>The name.</value>
		public string Name { get; set; }
	}
}
