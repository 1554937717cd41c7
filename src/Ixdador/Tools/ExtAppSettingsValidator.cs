/*
 * Checks an ExtAppSettings before use. Null throws ArgumentNullException, and a null or empty
 * ApplicationName, checked first, or Executable throws FaultException with a localized message.
 */
using System;
using Ixdador.Interfaces;

namespace Ixdador.Tools
{
	static public class ExtAppSettingsValidator
	{
		static public void Validate( ExtAppSettings settings )
		{
			if( settings == null ) {
				throw new ArgumentNullException( "settings", LocalizationConsts.rm.GetString( "Interfaces_697" ) );
			}

			if( string.IsNullOrEmpty( settings.ApplicationName ) ) {
				throw new FaultException( LocalizationConsts.rm.GetString( "Interfaces_698" ) );
			}

			if( string.IsNullOrEmpty( settings.Executable ) ) {
				throw new FaultException( LocalizationConsts.rm.GetString( "Interfaces_699" ) );
			}
		}
	}
}
