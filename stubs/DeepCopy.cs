// Stand-in for the DeepCopy plug-in: value copies of a user's item row and a friend row,
// so that a popup keeps its own copy while the list behind it is rebuilt.
namespace DeepCopy
{
	public static class BaseCopy
	{
		public class Items
		{
			public int user_id;
			public string item_cd, item_name, item_description;
			public int item_num;
		}

		public class Friends
		{
			public int user_id, friend_user_id, star_total_num;
			public string comment, avatar_cd, friend_user_name, inquiry_id, stage_no, push_life_type;
		}

		public static Items ItemListCopy(int userId, string cd, string name, string description, int num)
		{
			return new Items { user_id = userId, item_cd = cd, item_name = name, item_description = description, item_num = num };
		}

		public static Friends FriendListCopy(int userId, int friendUserId, string comment, string avatarCd, string friendUserName,
			string inquiryId, string stageNo, int starTotalNum, string pushLifeType)
		{
			return new Friends { user_id = userId, friend_user_id = friendUserId, comment = comment, avatar_cd = avatarCd,
				friend_user_name = friendUserName, inquiry_id = inquiryId, stage_no = stageNo, star_total_num = starTotalNum, push_life_type = pushLifeType };
		}
	}
}
