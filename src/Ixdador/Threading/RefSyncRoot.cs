/*
 * Implements ISyncRoot with Monitor locking on a supplied object, or on the wrapper itself when
 * none is given, so several wrappers of one object share one lock.
 */
using System;
using System.Threading;

namespace Ixdador.Threading
{
	public sealed class RefSyncRoot : ISyncRoot
	{
		public RefSyncRoot( object syncRoot ) {
			if( syncRoot == null ) {
				throw new ArgumentNullException( "syncRoot" );
			}

			this.syncRoot = syncRoot;
		}

		public RefSyncRoot() {
			this.syncRoot = this;
		}

		private readonly object syncRoot;

		void ISyncRoot.Lock() {
			Monitor.Enter( syncRoot );
		}

		void ISyncRoot.Unlock() {
			Monitor.Exit( syncRoot );
		}
	}
}
