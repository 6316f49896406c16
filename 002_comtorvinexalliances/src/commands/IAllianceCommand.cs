/*
 * Declares the error callback that alliance commands accept, taking a code and a message.
 */
using com.torvinex.rpc;

namespace com.torvinex.alliances.commands
{
	public delegate bool AllianceCommandErrorHandle(int errorCode, string errorMessage);
}
