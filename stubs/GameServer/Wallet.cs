// Stand-in for the game server's WalletService: the stars a purchase brought, as the client reports them.
namespace GameServer
{
	public partial class Server
	{
		// Adds the stars to the stored player and answers its balance.
		object AddMC(Account account, Call call)
		{
			account.Player.MC += call.Arg<int>(0);
			return account.Player.MC;
		}
	}
}
