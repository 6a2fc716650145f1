/*
 * Saves and loads two settings objects under one per-user registry key, each serialized with
 * BinaryFormatter and stored as a binary value named History or WindowSettings. The writers create
 * the key when needed and show any error in a message box. The loaders return null when the value
 * is absent and, on errors, fall back to a default object or null instead of throwing.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace LogViewer
{
	/// <summary>
	/// RegistryManager の概要の説明です。
	/// </summary>
	internal class RegistryManager
	{
		private const string KEYNAME = @"Software\garlatix\AMC Manager\Plugin\{EC1C23F8-9699-4556-A453-8D8B32C1363B}";

		public static void Write_AppSettings(ApplicationSettings settings)
		{
			MemoryStream mStream = null;
			RegistryKey key = null;
			try
			{
				mStream = new MemoryStream();

				BinaryFormatter bf = new BinaryFormatter();
				bf.Serialize( mStream, settings );

				// CreateSubKey also opens an existing key, so saving again overwrites the value.
				key = Registry.CurrentUser.CreateSubKey( KEYNAME );
				key.SetValue("History", mStream.ToArray() );

				mStream.Close();
				key.Close();
			}
			catch(Exception e)
			{
				MessageBox.Show(e.Message);
			}
			finally
			{
				if( mStream != null ) mStream.Close();
				if( key != null ) key.Close();
			}
		}

		public static ApplicationSettings Load_AppSettings()
		{
			MemoryStream mStream = null;
			RegistryKey key = null;
			ApplicationSettings settings = new ApplicationSettings();
			try
			{
				BinaryFormatter bf = new BinaryFormatter();
				key = Registry.CurrentUser.OpenSubKey( KEYNAME, false );

				// If the key is missing, OpenSubKey returns null and this call throws, which the
				// catch turns into a default ApplicationSettings; a missing value gives null
				// instead.
				Object obj = key.GetValue("History");
				if( obj == null )
				{
					return null;
				}

				mStream = new MemoryStream((byte[])obj, false);
				settings = (ApplicationSettings)bf.Deserialize(mStream);

				mStream.Close();
				key.Close();
			}
			catch(Exception)
			{
				// Any failure, such as data that does not deserialize to ApplicationSettings,
				// returns the default object built above.
				return settings;
			}
			finally
			{
				if( mStream != null ) mStream.Close();
				if( key != null ) key.Close();
			}

			return settings;
		}

		public static void Write_WindowSettings(WindowSettings settings)
		{
			MemoryStream mStream = null;
			RegistryKey key = null;
			try
			{
				mStream = new MemoryStream();

				BinaryFormatter bf = new BinaryFormatter();
				bf.Serialize( mStream, settings );

				key = Registry.CurrentUser.CreateSubKey( KEYNAME );
				key.SetValue("WindowSettings", mStream.ToArray() );

				mStream.Close();
				key.Close();
			}
			catch(Exception e)
			{
				MessageBox.Show(e.Message);
			}
			finally
			{
				if( mStream != null ) mStream.Close();
				if( key != null ) key.Close();
			}
		}

		public static WindowSettings Load_WindowSettings()
		{
			MemoryStream mStream = null;
			RegistryKey key = null;
			WindowSettings settings = null;
			try
			{
				BinaryFormatter bf = new BinaryFormatter();
				key = Registry.CurrentUser.OpenSubKey( KEYNAME, false );

				Object obj = key.GetValue("WindowSettings");
				if( obj == null )
				{
					return null;
				}

				mStream = new MemoryStream((byte[])obj, false);
				settings = (WindowSettings)bf.Deserialize(mStream);

				mStream.Close();
				key.Close();
			}
			catch(Exception)
			{
				// Unlike Load_AppSettings, a failure here returns null, because settings stays
				// null until deserialization has finished.
				return settings;
			}
			finally
			{
				if( mStream != null ) mStream.Close();
				if( key != null ) key.Close();
			}

			// Only a loaded object goes through Check_MyMember; a null result is replaced by a new
			// WindowSettings.
			if( settings == null ) settings = new WindowSettings();
			else settings.Check_MyMember();

			return settings;
		}
	}
}
