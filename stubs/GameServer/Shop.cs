// Stand-in for the game's server: the shop's calls.
namespace GameServer
{
	public partial class Server
	{
		// Refused (not 0): an unknown or unsellable item, or too little gold for the count.
		const int ShopRefused = 1;

		// Takes the price of count items from the player's gold and adds them; 0 when bought.
		object BuyItem(Account account, Call call)
		{
			ItemData item;
			int count = call.Arg<int>(1);
			if (!items.TryGetValue(call.Arg<string>(0), out item) || !item.sellable || account.Player.GP < item.val * count)
				return ShopRefused;
			account.Player.GP -= item.val * count;
			account.Player.AddItem(item.id, count);
			return 0;
		}
	}
}
