/*
 * Base for settings groups that keep cells and validators, all guarded by locking on the object
 * itself through SyncRoot. Registering a cell subscribes to its RawValueChanged, so any cell
 * change calls OnCellChanged and then raises Changed. Validate asks each cell to validate itself
 * in registration order. GetFirstError and GetErrors then read back the messages of cells left
 * Invalid.
 */
using System;
using System.Collections.Generic;
using Ixdador.Interfaces;

namespace Ixdador.Settings
{
	public abstract class SettingsObject
	{
		public abstract string HowToEditSettings();

		private readonly LinkedList<ISettingsCell> cells;
		private readonly LinkedList<object> validators;

		public SettingsObject()
		{
			cells = new LinkedList<ISettingsCell>();
			validators = new LinkedList<object>();
		}

		protected void RegisterCell( ISettingsCell cell )
		{
			if( cell == null ) {
				throw new ArgumentNullException( "cell" );
			}

			lock( SyncRoot ) {
				cells.AddLast( cell );
				cell.RawValueChanged += CellChanged;
			}
		}

		protected void RegisterCells( params ISettingsCell[] cells )
		{
			if( cells == null ) {
				throw new ArgumentNullException( "cells" );
			}

			lock( SyncRoot ) {
				foreach( ISettingsCell cell in cells ) {
					// RegisterCell locks SyncRoot again on the same thread, which works because C#
					// lock is reentrant for the owning thread.
					RegisterCell( cell );
				}
			}
		}

		protected void RegisterValidator( object validator )
		{
			if( validator == null ) {
				throw new ArgumentNullException( "validator" );
			}

			lock( SyncRoot ) {
				validators.AddLast( validator );
			}
		}

		protected void RegisterValidators( params object[] validators )
		{
			if( validators == null ) {
				throw new ArgumentNullException( "validators" );
			}
			lock( SyncRoot ) {
				foreach( object validator in validators ) {
					RegisterValidator( validator );
				}
			}
		}

		public void Validate()
		{
			lock( SyncRoot ) {
				foreach( ISettingsCell cell in cells ) {
					cell.Validate();
				}
			}
		}

		public string GetFirstError()
		{
			lock( SyncRoot ) {
				foreach( ISettingsCell cell in cells ) {
					if( cell.State == SettingsCellState.Invalid ) {
						return cell.Error;
					}
				}

				// A null result, not an empty string, means no cell is Invalid, including when no
				// cells are registered.
				return null;
			}
		}

		public LinkedList<string> GetErrors()
		{
			lock( SyncRoot ) {
				var errors = new LinkedList<string>();
				foreach( ISettingsCell cell in cells ) {
					if( cell.State == SettingsCellState.Invalid ) {
						errors.AddLast( cell.Error );
					}
				}

				return errors;
			}
		}

		public object SyncRoot {
			get {
				return this;
			}
		}

		private void CellChanged( object sender, EventArgs e )
		{
			// The subclass hook runs before any Changed subscriber is notified.
			OnCellChanged();
			if( Changed != null ) {
				Changed( this, EventArgs.Empty );
			}
		}

		protected virtual void OnCellChanged() { }

		public event EventHandler Changed;
	}
}
