using com.torvinex.alliances.model;

namespace com.torvinex.alliances
{
	/// <summary>
	/// The data for an Alliance Member
	/// </summary>
	public interface IAllianceMember
	{
		/// <summary>
		/// Key used to find, update and remove members.
		/// </summary>
		string Clide { get; set; }

		string Name { get; set; }

		/// <summary>
		/// The alliance instance this data belongs to
		/// </summary>
		IAlliance BaseAlliance { get; set; }
		string AllianceId { get; set; }

		AllianceRole Role { get; set; }

		void PopulateFromTO(AllianceMemberTO to);

		AllianceMemberTO PopulateToTO();
	}
}
