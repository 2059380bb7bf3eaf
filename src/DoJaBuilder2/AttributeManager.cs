using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Globalization;

namespace com.ZensaRo.DoJaBuilder2
{
	/// <summary>
	/// Summary description for AttributeManager.
	/// </summary>
	public class AttributeManager
	{
		/// <summary>
		/// Other methods reach entries by fixed position here: 0 AppName, 1 PackageURL, 2 AppSize,
		/// 3 AppClass, 4 LastModified. DoJAMWrite writes them in this order, so reordering or
		/// inserting names changes which value each method sets.
		/// </summary>
		internal static readonly string[] MUST_TOTAL_ATTRIBUTES = 
			{"AppName", "PackageURL", "AppSize", "AppClass", "LastModified"};

		/// <summary>
		/// Each list built from this array or the one below holds exactly these keys, which
		/// DoJAMWrite relies on when it uses the list's count as an index into the array.
		/// </summary>
		internal static readonly string[] MAY_TOTAL_ATTRIBUTES = 
			{"AppVer", "AppParam", "KvmVer", "ProfileVer", "SPsize", 
				 "UseNetwork", "TargetDevice", "LaunchAt"};

		internal static readonly string[] DOJA2_MAY_TOTAL_ATTRIBUTES = 
			{"MyConcierge", "UseTelephone", "UseBrowser", "LaunchByMail", "LaunchByBrowser", 
				 "AllowPushBy", "AppTrace", "DrawArea", "GetSysInfo"};

		/// <summary>
		/// Parallel to MUST_TOTAL_ATTRIBUTES by index. Only the "0" for AppSize survives
		/// CreateMustAttributeList4InitValue, which replaces the other four.
		/// </summary>
		private readonly string[] MUST_TOTAL_INIT_VALUES = 
			{"", "", "0", "", ""};

		// Required fields of attribute list
		private SortedList mustAttList = new SortedList();

		// "May not appear" field list
		private SortedList mayAttList = new SortedList();

		// "May not appear" field list (only of DoJa 2.0) 
		private SortedList doja2MayAttList = new SortedList();

		// User custom attribute list
		private SortedList userAttList = new SortedList();


		internal SortedList MustAttributeList
		{
			get { return this.mustAttList; }
		}

		internal SortedList MayAttributeList
		{
			get { return this.mayAttList; }
		}

		internal SortedList DoJa2MayAttributeList
		{
			get { return this.doja2MayAttList; }
		}

		internal SortedList UserAttributeList
		{
			get { return this.userAttList; }
		}


		public AttributeManager()
		{
		}


		/// <summary>
		/// Resets each list to its declared names with empty values and empties the user list.
		/// DoParse starts from this, so a required name missing from the file stays empty and fails
		/// DoMustAttributeCheck.
		/// </summary>
		private void Clear()
		{
			this.CreateMustAttributeList();
			this.CreateMayAttributeList();
			this.CreateDoJa2MayAttributeList();
			this.CreateUserAttributeList();
		}

		/// <summary>
		/// Sets up a new project. Unlike Clear, the required list gets values from MainForm and the
		/// current time.
		/// </summary>
		internal void CreateLists4InitValue()
		{
			this.CreateMustAttributeList4InitValue();
			this.CreateMayAttributeList4InitValue();
			this.CreateDoJa2MayAttributeList4InitValue();
			this.CreateUserAttributeList4InitValue();
		}

		private void CreateMustAttributeList4InitValue()
		{
			this.mustAttList.Clear();

			for(int i = 0; i < MUST_TOTAL_ATTRIBUTES.Length; i++){
				this.mustAttList.Add(MUST_TOTAL_ATTRIBUTES[i], MUST_TOTAL_INIT_VALUES[i]);
			}

			// SortedList keeps its keys sorted rather than in array order, so each position is
			// looked up by name before SetByIndex.
			this.mustAttList.SetByIndex(this.mustAttList.IndexOfKey(MUST_TOTAL_ATTRIBUTES[0]), 
				MainForm.PROJECT_NAME);
			this.mustAttList.SetByIndex(this.mustAttList.IndexOfKey(MUST_TOTAL_ATTRIBUTES[1]), 
				(MainForm.PROJECT_NAME + ".jar"));
			this.mustAttList.SetByIndex(this.mustAttList.IndexOfKey(MUST_TOTAL_ATTRIBUTES[3]), 
				MainForm.CLASS_NAME);
			this.mustAttList.SetByIndex(this.mustAttList.IndexOfKey(MUST_TOTAL_ATTRIBUTES[4]), 
				this.GetCurrentTime4LastModified());
		}

		private void CreateMayAttributeList4InitValue()
		{
			this.mayAttList.Clear();

			for(int i = 0; i < MAY_TOTAL_ATTRIBUTES.Length; i++){
				this.mayAttList.Add(MAY_TOTAL_ATTRIBUTES[i], "");
			}
		}

		private void CreateDoJa2MayAttributeList4InitValue()
		{
			this.doja2MayAttList.Clear();

			for(int i = 0; i < DOJA2_MAY_TOTAL_ATTRIBUTES.Length; i++){
				this.doja2MayAttList.Add(DOJA2_MAY_TOTAL_ATTRIBUTES[i], "");
			}
		}

		private void CreateUserAttributeList4InitValue()
		{
			this.userAttList.Clear();
		}

		private void CreateMustAttributeList()
		{
			this.mustAttList.Clear();

			for(int i = 0; i < MUST_TOTAL_ATTRIBUTES.Length; i++){
				this.mustAttList.Add(MUST_TOTAL_ATTRIBUTES[i], "");
			}
		}

		private void CreateMayAttributeList()
		{
			this.mayAttList.Clear();

			for(int i = 0; i < MAY_TOTAL_ATTRIBUTES.Length; i++){
				this.mayAttList.Add(MAY_TOTAL_ATTRIBUTES[i], "");
			}
		}

		private void CreateDoJa2MayAttributeList()
		{
			this.doja2MayAttList.Clear();

			for(int i = 0; i < DOJA2_MAY_TOTAL_ATTRIBUTES.Length; i++){
				this.doja2MayAttList.Add(DOJA2_MAY_TOTAL_ATTRIBUTES[i], "");
			}
		}

		private void CreateUserAttributeList()
		{
			this.userAttList.Clear();
		}


		/// <summary>
		/// Returns true when the name already exists in any of the four lists, so a user attribute
		/// can never shadow a required or optional one. exceptiveSt, the name being edited, is not
		/// counted.
		/// </summary>
		internal bool DuplicationCheck(string attName, string exceptiveSt)
		{
			if(attName.Equals(exceptiveSt)){
				return false;
			}
			if(this.mustAttList.Contains(attName) || 
				this.mayAttList.Contains(attName) || 
				this.doja2MayAttList.Contains(attName) || 
				this.userAttList.Contains(attName)){
				return true;
			}
			return false;
		}


		/// <summary>
		/// IndexOfKey gives -1 for a name that is not in the list, and SetByIndex then throws
		/// ArgumentOutOfRangeException. The key must therefore be a declared name, here and in the
		/// two methods below.
		/// </summary>
		internal void EditMustAttribute(string key, string val)
		{
			int index = this.mustAttList.IndexOfKey(key);
			this.mustAttList.SetByIndex(index, val);
		}

		internal void EditMayAttribute(string key, string val)
		{
			int index = this.mayAttList.IndexOfKey(key);
			this.mayAttList.SetByIndex(index, val);
		}

		internal void EditDoJa2MayAttribute(string key, string val)
		{
			int index = this.doja2MayAttList.IndexOfKey(key);
			this.doja2MayAttList.SetByIndex(index, val);
		}

		/// <summary>
		/// SortedList.Add throws ArgumentException when the key is already present.
		/// </summary>
		internal void AddUserAttribute(string key, string val)
		{
			this.userAttList.Add(key, val);
		}

		/// <summary>
		/// Removing first lets an entry keep its name (preKey equal to key) without a duplicate-key
		/// error. Under a new key the entry moves to its new sorted place.
		/// </summary>
		internal void EditUserAttribute(string preKey, string key, string val)
		{
			this.userAttList.Remove(preKey);
			this.userAttList.Add(key, val);
		}

		internal void RemoveUserAttribute(string key)
		{
			this.userAttList.Remove(key);
		}


		/// <summary>
		/// Only length is tested, so a value of spaces counts as filled.
		/// </summary>
		internal bool DoMustAttributeCheck()
		{
			int cnt = this.mustAttList.Count;
			for(int i = 0; i < cnt; i++){
				string val = (string)this.mustAttList[this.mustAttList.GetKey(i)];
				if(val.Length < 1){
					return false;
				}
			}
			return true;
		}

		internal void DoParse(string jamPath)
		{
			this.Clear();

			StreamReader reader = null;
			try{
				// The system default encoding matches the one DoWrite4DefaultEncode writes with.
				reader = new StreamReader(File.OpenRead(jamPath), Encoding.Default);

				string line;
				while((line = reader.ReadLine()) != null){
					// Splits at the first " = ". In "AppVer = 1.0", divNum is 6, the name is
					// "AppVer", and the value starts at 9, giving "1.0". A line without this exact
					// separator, such as "AppVer=1.0", is skipped, and any later " = " stays in
					// the value.
					int divNum = line.IndexOf(" = ");

					if(divNum > -1){
						string name = line.Substring(0, divNum);
						string val = "";
						// "AppParam = " has length 11 and divNum 8, so nothing follows the
						// separator and the value stays empty.
						if((line.Length - (divNum + 3)) > 0){
							val = line.Substring((divNum + 3), (line.Length - (divNum + 3)));
						}

						if(this.mustAttList.Contains(name)){
							this.mustAttList.SetByIndex(this.mustAttList.IndexOfKey(name), val);
						}
						else if(this.mayAttList.Contains(name)){
							this.mayAttList.SetByIndex(this.mayAttList.IndexOfKey(name), val);
						}
						else if(this.doja2MayAttList.Contains(name)){
							this.doja2MayAttList.SetByIndex(this.doja2MayAttList.IndexOfKey(name), val);
						}
						else{
							// Unknown names become user attributes. A repeated name keeps its last
							// value, as the known ones do.
							this.userAttList[name] = val;
						}
					}
				}
			}
			catch(Exception){
			}
			finally{
				if(reader != null){
					reader.Close();
				}
			}
		}

		internal void DoJAMWrite(string path)
		{
			try{
				FileInfo file = new FileInfo(path);
				// File.OpenWrite does not truncate, so deleting first stops a shorter new text
				// from leaving the tail of the old file.
				if(file.Exists){
					file.Delete();
				}

				string name;
				string val;

				StringBuilder result = new StringBuilder();
				int len = MUST_TOTAL_ATTRIBUTES.Length;
				// Required names are always written, even when empty, in array order rather than
				// sorted order.
				for(int i = 0; i < len; i++){
					name = MUST_TOTAL_ATTRIBUTES[i];
					val = (string)this.mustAttList[name];

					result.Append(name + " = " + val + System.Environment.NewLine);
				}

				len = this.mayAttList.Count;
				for(int i = 0; i < len; i++){
					name = MAY_TOTAL_ATTRIBUTES[i];
					val = (string)this.mayAttList[name];
					
					// Optional entries with empty values are left out.
					if(val.Length > 0){
						result.Append(name + " = " + val + System.Environment.NewLine);
					}
				}

				len = this.doja2MayAttList.Count;
				for(int i = 0; i < len; i++){
					name = DOJA2_MAY_TOTAL_ATTRIBUTES[i];
					val = (string)this.doja2MayAttList[name];
					
					if(val.Length > 0){
						result.Append(name + " = " + val + System.Environment.NewLine);
					}
				}

				len = this.userAttList.Count;
				// User entries are written in the list's sorted key order.
				for(int i = 0; i < len; i++){
					name = (string)this.userAttList.GetKey(i);
					result.Append(name + " = " + 
						(string)this.userAttList[name] + System.Environment.NewLine);
				}

				this.DoWrite4DefaultEncode(path, result.ToString());
			}
			catch(Exception ex){
				throw ex;
			}
		}

		private void DoWrite4DefaultEncode(string path, string writeSt)
		{
			StreamWriter writer = null;
			try{
				writer = new StreamWriter(File.OpenWrite(path), Encoding.Default);
				writer.Write(writeSt);
				writer.Flush();
			}
			catch(Exception ex){
				throw ex;
			}
			finally{
				if(writer != null){
					writer.Close();
				}
			}
		}

		/// <summary>
		/// Stores the size as plain decimal text; 12345 becomes "12345".
		/// </summary>
		internal void SetAppSize4Build(long size)
		{
			this.mustAttList.SetByIndex(this.mustAttList.IndexOfKey(MUST_TOTAL_ATTRIBUTES[2]), 
				size.ToString());
		}

		/// <summary>
		/// AppClass changes only when nameList has the current class name as a key; otherwise it
		/// stays as it is.
		/// </summary>
		internal void ReplaceClassName4Obfuscater(SortedList nameList)
		{
			string oldName = this.mustAttList[MUST_TOTAL_ATTRIBUTES[3]].ToString();
			if(nameList.ContainsKey(oldName)){
				this.mustAttList.SetByIndex(this.mustAttList.IndexOfKey(MUST_TOTAL_ATTRIBUTES[3]), 
					nameList[oldName].ToString());
			}			
		}

		internal void ReplaceLastModifiedTime()
		{
			this.mustAttList.SetByIndex(this.mustAttList.IndexOfKey(MUST_TOTAL_ATTRIBUTES[4]), 
				this.GetCurrentTime4LastModified());
		}

		private string GetCurrentTime4LastModified()
		{
			// Invariant culture keeps the day and month abbreviations in English whatever the
			// system language. The time is local, with no zone suffix.
			return System.DateTime.Now.ToString(@"ddd, dd MMM yyyy HH:mm:ss", 
				DateTimeFormatInfo.InvariantInfo);
		}

	}
}
