/*
 * Builds fake alliance and member transfer objects, each named with a random number from 1000 to
 * 9999. Callers can set the static override delegates to adjust each alliance after it is built.
 * They can also adjust each member before its defaults are filled, so any name or clide the member
 * override sets is kept instead of the default.
 */
using System;
using com.torvinex.alliances.model;

namespace com.torvinex.alliances.commands
{
	public static class MockAllianceTOsGenerator
	{
		private static Random random = new Random();

		public static Action<AllianceTO> PopulateMockAllianceOverride;
		public static Action<AllianceMemberTO> PopulateMockMemberOverride;

		public static AllianceTO[] CreateMockAlliances(int count)
		{
			AllianceTO[] result = new AllianceTO[count];

			for (int i = 0; i < count; i++)
			{
				result[i] = CreateMockAlliance();
			}

			return result;
		}

		public static AllianceTO CreateMockAlliance()
		{
			int uniqueNumber = random.Next(1000, 10000);

			string name = "Mocked Alliance " + uniqueNumber;
			AllianceTO allianceTO = new AllianceTO
			{
				id = name,
				data = new AllianceDataTO
				{
					name = name,
					description = "Description of " + name,
				},
				memberCount = 1
			};

			if (PopulateMockAllianceOverride != null)
			{
				PopulateMockAllianceOverride(allianceTO);
			}

			return allianceTO;
		}

		/// <summary>
		/// A negative count, which is the default, picks 2 to 19 members at random; a count of zero
		/// gives an empty array.
		/// </summary>
		public static AllianceMemberTO[] CreateFakeMembers(int count = -1, string allianceId = "")
		{
			if (count < 0)
			{
				count = random.Next(2, 20);
			}

			AllianceMemberTO[] members = new AllianceMemberTO[count];
			for (int i = 0; i < count; i++)
			{
				members[i] = CreateFakeMember(allianceId);
			}

			return members;
		}

		public static AllianceMemberTO CreateFakeMember(string allianceId = "")
		{
			AllianceMemberTO member = new AllianceMemberTO
			{
				allianceId = allianceId
			};

			if (PopulateMockMemberOverride != null)
			{
				PopulateMockMemberOverride(member);
			}

			// An override may leave data null or set name or clide itself. Only empty fields get
			// the mock name, and the same name goes to both, for example 'Mocked Member 4821'.
			if (member.data == null)
			{
				member.data = new AllianceMemberDataTO();
			}

			int uniqueNumber = random.Next(1000, 10000);
			string mockName = "Mocked Member " + uniqueNumber;
			if (string.IsNullOrEmpty(member.data.name))
			{
				member.data.name = mockName;
			}
			if (string.IsNullOrEmpty(member.data.clide))
			{
				member.data.clide = mockName;
			}

			return member;
		}
	}
}
