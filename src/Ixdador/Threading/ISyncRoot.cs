namespace Ixdador.Threading
{
	/// <summary>
	/// A lock that callers take with Lock and release with Unlock, once per Lock.
	/// </summary>
	public interface ISyncRoot
	{
		void Lock();

		void Unlock();
	}
}
