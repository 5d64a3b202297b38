// Stand-in for the game server's quick slot calls: battle items moved from the inventory into one of the four quick
// slots, and back.
namespace GameServer
{
	public partial class Server
	{
		// As the client does on success: the items leave the inventory, the slot's old content goes back, the new is set.
		object SetQuickSlot(Account account, Call call)
		{
			Player player = account.Player;
			string item = call.Arg<string>(0);
			int count = call.Arg<int>(1), slot = call.Arg<int>(2);
			if (slot < 0 || slot > 3 || count < 1 || player.CountItem(item) < count)
				return false;
			player.DeleteItem(item, count);
			player.UnEquipQuickSlot(slot);
			player.AddQuickSlot(item, slot, count);
			return true;
		}

		// The slot's items back into the inventory; refused for an empty slot.
		object UnEquipQuickSlot(Account account, Call call)
		{
			int slot = call.Arg<int>(0);
			if (slot < 0 || slot > 3 || account.Player.GetQuickSlot(slot) == null)
				return false;
			account.Player.UnEquipQuickSlot(slot);
			return true;
		}
	}
}
