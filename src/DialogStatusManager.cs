/*
 * Keeps each dialog's size, position and expander states in memory and mirrors them to an XML file
 * in a versioned folder under the user's application data. The single instance is built when the
 * class is first used. Its constructor fills the sorted dictionary from the file, so later lookups
 * read memory only. Dialogs get their saved size back through InitializeDialogStatus, and each
 * SetDialogStatus call updates one entry and then rewrites the whole file. When the unmanaged
 * runtime is absent or the folder does not exist, no path is resolved, and loading and saving do
 * nothing.
 */
namespace BelneLia.BatchPlus.ResourceDialogs
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.IO;
	using System.Collections;
	using System.Xml;
	using System.Collections.Generic;
	using BelneLia.BatchPlus.Utility;
	using ABPDUnmanagedInterface;
	using System.Configuration;


	public class DialogStatusManager
	{
		/// <summary>
		/// Coverage logger shared by all members; each method logs its own call through it.
		/// </summary>
		private static ABPDCodeCoverage abpdcc = null;
		/// <summary>
		/// Static field initializers run in textual order before the static constructor body, so
		/// this instance is built while abpdcc is still null. That is why the private constructor
		/// creates the logger itself.
		/// </summary>
		private static DialogStatusManager manager = new DialogStatusManager();
		private string m_path;
		private const string ConfigurationFile = "ABPDResourceDialogConfiguration.xml";
		private const string NameString = "Name";
		private const string WidthString = "Width";
		private const string HeightString = "Height";
		private const string LeftString = "Left";
		private const string TopString = "Top";
		private const string ExpanderStatusString = "ExpanderStatus";
		private const string ElementNameString = "Configuration";
		private const string RootElementNameString = "Configurations";
		/// <summary>
		/// Maps each dialog name to its saved status, ordered by SortHelper.StringComparer; the
		/// save loop writes entries in this order.
		/// </summary>
		private SortedDictionary<string, DialogStatus> m_sdStatus;

		static DialogStatusManager()
		{
			// The instance built by the field initializer has already created the logger, so this
			// check finds it set.
			if (abpdcc == null)
			{
				abpdcc = ABPDCodeCoverage.GetABPDCodeCoverage(typeof(DialogStatusManager));
			}
			abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
		}

		public static DialogStatusManager DialogStatusMgr
		{
			get
			{
				abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
				return DialogStatusManager.manager; 
			} 
		}

		private DialogStatusManager()
		{
			if (abpdcc == null)
			{
				abpdcc = ABPDCodeCoverage.GetABPDCodeCoverage(typeof(DialogStatusManager));
			}
			abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
			// The dictionary must exist before loading, because the load clears and refills it.
			m_sdStatus = new SortedDictionary<string, DialogStatus>(SortHelper.StringComparer);
			LoadAllDialogStatus();
		}

		/// <summary>
		/// Runs on every path lookup. Outside the unmanaged runtime, m_path keeps its earlier
		/// value, which starts as null, so no file is read or written.
		/// </summary>
		private void InitializePath()
		{
			abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
			if (ABPDUnmanagedAccessManager.IsUnmanagedRuntimeEnvironment)
			{
				// The folder ends with a separator and includes the runtime's version number, so
				// each version gets its own settings file.
				m_path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + @"\BelneLia\Aspen Batch Process Developer\" + ABPDUnmanagedAccessManager.GetVersionNumber() + "\\";
			}
		}

		public void InitializeDialogStatus(ContentControl dlg)
		{
			abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
			DialogStatus dialogStatus = null;
			// A window is looked up under its Title, as SetDialogStatus(Window) stores it.
			string name = (dlg is Window) ? ((Window)dlg).Title : dlg.Name;
			// Succeeds only when a non-null status is stored under this name; otherwise the dialog
			// keeps its own size.
			if (DialogStatusMgr.LoadDialogStatus(ref name, out dialogStatus))
			{
				this.InitializeDialogStatus(dlg, dialogStatus);
			}
		}

		public void InitializeDialogStatus(ContentControl dialog, DialogStatus dialogStatus)
		{
			abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
			if (dialogStatus == null)
			{
				return;
			}

			// Only the size is restored; Left, Top and expander states are stored but not applied
			// here. Both values must be positive, so a saved 800 by 0 leaves the dialog unchanged.
			if (dialogStatus.Width > 0 && dialogStatus.Height > 0)
			{
				dialog.Width = dialogStatus.Width;
				dialog.Height = dialogStatus.Height;
			}
		}

		public void SetDialogStatus(Window dialog)
		{
			abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
			if (dialog == null)
			{
				return;
			}
			// Captures the window's current state under its Title, which matches the lookup key in
			// InitializeDialogStatus.
			DialogStatus status = new DialogStatus(dialog);
			SetDialogStatus(dialog.Title, status);
		}

		public bool LoadDialogStatus(ref string dlgName, out DialogStatus dialogStatus)
		{
			abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
			dialogStatus = null;
			if (this.LoadDialogStatus_impl(ref dlgName, out dialogStatus) && (dialogStatus != null))
				return true;
			else
				return false;
		}

		public void SetDialogStatus(string dlgName, DialogStatus dialogStatus)
		{
			abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
			if (dialogStatus == null)
			{
				return;
			}
			
			// Replaces any earlier entry with the same name, then rewrites the entire file. A
			// write failure is not caught here, so it reaches the caller after the in-memory entry
			// has already changed.
			m_sdStatus[dlgName] = dialogStatus;
			this.SaveAllDialogStatus();
		}

		private bool LoadDialogStatus_impl(ref string name, out DialogStatus dialogStatus)
		{
			abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
			dialogStatus = null;
			if (m_sdStatus != null)
			{
				if (m_sdStatus.TryGetValue(name, out dialogStatus) && dialogStatus != null)
					return true;
				else
					return false;
			}
			else
				return false;
		}

		/// <summary>
		/// Returns null when no folder is set or the folder is missing, and, for reading, also when
		/// the file is missing. For writing, an existing folder is enough because the writer
		/// creates the file; the folder itself is never created here.
		/// </summary>
		private string GetFullPathName(bool isForRead)
		{
			abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
			string fullPath = null;
			this.InitializePath();

			if (string.IsNullOrEmpty(m_path))
			{
				return fullPath;
			}

			DirectoryInfo dirInfo = new DirectoryInfo(m_path);

			if (!dirInfo.Exists)
			{
				return fullPath;
			}

			string directory = dirInfo.FullName;
			FileInfo file = new FileInfo(directory + System.IO.Path.DirectorySeparatorChar + ConfigurationFile);
			if (isForRead && !file.Exists)
			{
				return fullPath;
			}

			return file.FullName;
		}

		private bool LoadAllDialogStatus()
		{
			abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
			string fileName = GetFullPathName(true);
			if (string.IsNullOrEmpty(fileName))
			{
				return false;
			}

			try
			{
				XmlDocument doc = new XmlDocument();
				using (XmlReader reader = XmlReader.Create(fileName))
				{
					doc.Load(reader);
				}

				// skip xml version element node
				if (doc.FirstChild == null)
				{
					return false;
				}

				// The root is taken to be the node after the declaration that SaveAllDialogStatus
				// writes. A file without a declaration has its root first and is rejected here.
				XmlNode rootNode = doc.FirstChild.NextSibling;
				if (rootNode == null || rootNode.Name != RootElementNameString)
				{
					return false;
				}

				// The dictionary is cleared only after the root checks pass, so a rejected file
				// leaves it as it was.
				this.m_sdStatus.Clear();
				foreach (XmlNode childNode in rootNode.ChildNodes)
				{
					if (childNode.Name.CompareTo(ElementNameString) == 0)
					{
						DialogStatus ds = new DialogStatus();
						string strDlgName = null;
						// Unknown attributes are ignored. Numbers are parsed with the current
						// culture, which matches the culture-dependent ToString used when saving.
						// A parse failure throws into the catch, and entries added before it stay.
						foreach (XmlAttribute attr in childNode.Attributes)
						{
							if (attr.Name == NameString)
							{
								strDlgName = attr.InnerText;
							}
							else if (attr.Name == WidthString)
							{
								ds.Width = System.Convert.ToDouble(attr.InnerText);
							}
							else if (attr.Name == HeightString)
							{
								ds.Height = System.Convert.ToDouble(attr.InnerText);
							}
							else if (attr.Name == LeftString)
							{
								ds.Left = System.Convert.ToDouble(attr.InnerText);
							}
							else if (attr.Name == TopString)
							{
								ds.Top = System.Convert.ToDouble(attr.InnerText);
							}
							else if (attr.Name == ExpanderStatusString)
							{
								string bitString = attr.InnerText;
								if (!string.IsNullOrEmpty(bitString))
								{
									// parse each bit char
									bool[] boolArr = new bool[bitString.Length];
									for (int i = 0; i < bitString.Length; i++)
									{
										// Any character other than '0' counts as set, so "101"
										// gives true, false, true.
										boolArr[i] = bitString[i] == '0' ? false : true;
									}
									if (boolArr.Length != 0)
									{
										ds.ExpanderStatusArr = new BitArray(boolArr);
									}
								}
							}
						}
						// Entries with no Name attribute or an empty one are dropped, and a
						// repeated name overwrites the earlier entry.
						if (strDlgName != null && !string.IsNullOrEmpty(strDlgName) && ds != null)
						{
							this.m_sdStatus[strDlgName] = ds;
						}
					}

				}
			}
			catch
			{
				// Unreadable XML or a bad number makes the load report failure instead of throwing
				// out of the constructor.
				return false;
			}

			// Returns true even when the root holds no Configuration elements.
			return true;
		}

		private bool SaveAllDialogStatus()
		{
			abpdcc.LogMethodCall(System.Reflection.MethodInfo.GetCurrentMethod());
			// Passing false allows a path to a file that does not exist yet.
			string fileName = GetFullPathName(false);
			if (string.IsNullOrEmpty(fileName))
			{
				return false;
			}

			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			settings.IndentChars = ("\t");
			// XmlWriter.Create overwrites any existing file at this path.
			using (XmlWriter writer = XmlWriter.Create(fileName, settings))
			{
				if (m_sdStatus != null)
				{
					// The declaration written here is the first node, which the loader skips.
					writer.WriteStartDocument();
					writer.WriteStartElement(RootElementNameString);

					foreach (KeyValuePair<string, DialogStatus> state in m_sdStatus)
					{
						writer.WriteStartElement(ElementNameString);
						writer.WriteAttributeString(NameString, state.Key);
						writer.WriteAttributeString(WidthString, state.Value.Width.ToString());
						writer.WriteAttributeString(HeightString, state.Value.Height.ToString());
						writer.WriteAttributeString(LeftString, state.Value.Left.ToString());
						writer.WriteAttributeString(TopString, state.Value.Top.ToString());
						// When the status has no expander bits the attribute is omitted, so
						// loading leaves ExpanderStatusArr unset.
						string strBits = state.Value.GetExpanderStatusString();
						if (!string.IsNullOrEmpty(strBits))
						{
							writer.WriteAttributeString(ExpanderStatusString, strBits);
						}
						writer.WriteEndElement();
					}

					writer.WriteEndElement();
					writer.WriteEndDocument();
					writer.Flush();
					writer.Close();
				}
			}

			return true;
		}
	}
}
