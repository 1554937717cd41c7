/*
 * Converts ShellVerbSettings to and from an XML document rooted at Config. Encode writes the verb
 * as a Verb text element plus a LookupData element whose displayName attribute comes from a
 * localized format string filled with the verb. Decode reads back only the Verb element, so
 * LookupData plays no part in decoding.
 */
using System;
using System.Xml;
using Ixdador.Interfaces;

namespace Ixdador.Tools
{
	static public class ShellVerbSettingsCodec
	{
		static public XmlDocument Encode( ShellVerbSettings settings )
		{
			if( settings == null ) {
				throw new ArgumentNullException( "settings", LocalizationConsts.rm.GetString( "Interfaces_695" ) );
			}

			XmlDocument doc = new XmlDocument();
			XmlElement config = doc.CreateElement( "Config" );


			// Verb (XmlElement)
			config.AppendChild( CreateTextElement( doc, "Verb", settings.Verb ) );

			XmlElement lookupNode = doc.CreateElement( "LookupData" );
			lookupNode.Attributes.Append( CreateAttribute( doc, "displayName", string.Format( LocalizationConsts.rm.GetString( "Interfaces_700" ), settings.Verb ) ) );
			config.AppendChild( lookupNode );

			doc.AppendChild( config );

			return doc;
		}

		static public ShellVerbSettings Decode( XmlDocument xmlDocument )
		{
			if( xmlDocument == null ) {
				throw new ArgumentNullException( "xmlDocument", LocalizationConsts.rm.GetString( "Interfaces_696" ) );
			}

			ShellVerbSettings settings = new ShellVerbSettings();

			settings.Verb = ReadTextElement( xmlDocument, "Verb" );

			return settings;
		}

		static private XmlElement CreateTextElement( XmlDocument data, string name, string value )
		{
			XmlElement tmp = data.CreateElement( name );
			// A null value leaves an empty element, which Decode reads back as an empty string, so
			// null does not round-trip.
			if( value != null ) {
				tmp.AppendChild( data.CreateTextNode( value ) );
			}

			return tmp;
		}

		static private XmlAttribute CreateAttribute( XmlDocument data, string attrName, string attrValue )
		{
			XmlAttribute tmp = data.CreateAttribute( attrName );
			tmp.Value = attrValue;
			return tmp;
		}

		static private string ReadTextElement( XmlDocument data, string name )
		{
			// The path starts at the document root, so a document not rooted at Config finds no
			// match and yields an empty string.
			XmlNode val = data.SelectSingleNode( string.Format( "/Config/{0}", name ) );
			if( val != null && !string.IsNullOrEmpty( val.InnerText ) ) {
				return val.InnerText;
			}

			return string.Empty;
		}
	}
}
