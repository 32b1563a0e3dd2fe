/*
 * Saves an object graph to a line-oriented XML-like text file through reflection and reads such a
 * file back into an existing object. Writing puts every tag and every value on its own line.
 * Arrays become an Amount block, an ElementType block and then the elements; value types and
 * strings become their ToString text; other objects become one tagged block per public property.
 * Reading skips the header line and matches each tag line to a property by name, so a line that
 * names no property, such as a closing tag, is passed over.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace XMLUtility
{
	public abstract class XMLUtility
	{
		private static string Header = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
		public static void SaveToXMLFile(string FileName, object Obj, string Name)
		{
			StreamWriter SW = new StreamWriter(FileName, false, Encoding.UTF8);
			SW.WriteLine(Header);
			UniversalSaveToXML(SW, Obj, Name);
			SW.Close();
		}

		/// <summary>
		/// Должна быть рекурсивной
		/// </summary>
		private static void UniversalSaveToXML(StreamWriter SW, object Obj, string Name)
		{
			// A null value writes nothing at all, not even its tags.
			if(Obj == null)
				return;

			Type Tp = Obj.GetType();

			string Res = "<" + Name + ">";
			SW.WriteLine(Res);

			if(Tp.IsArray) 
			{
				WriteArray(SW, Obj, Name);
			}
			else if(Tp.IsValueType || Tp.IsEnum)
			{
				WriteValueType(SW, Obj);
			}
			else if(Tp.Equals(typeof(string)))
			{
				WriteString(SW, (string) Obj);
			}
			else
			{// Other classes:
				WriteObject(SW, Obj);
			}

			Res = "</" + Name + ">";
			SW.WriteLine(Res);
		}


		private static void WriteArray(StreamWriter SW, object Obj, string Name)
		{
			Array Ar = (Array) Obj;
			string Res = "<Amount>";
			SW.WriteLine(Res);
			Res = Ar.Length.ToString();
			SW.WriteLine(Res);
			Res = "</Amount>";
			SW.WriteLine(Res);
			if(Ar.Length > 0)
			{// Для неопределенной длины не нужно указывать тип
				Res = "<ElementType>";
				SW.WriteLine(Res);
				Res = Ar.GetValue(0).GetType().ToString();
				SW.WriteLine(Res);
				Res = "</ElementType>";
				SW.WriteLine(Res);
			}
			if(Ar.Length > 0)
			{
				// Only the first element's type decides the layout: value types and strings go one
				// per line as plain text, and anything else goes as a nested tagged block.
				if(Ar.GetValue(0).GetType().IsValueType || Ar.GetValue(0).GetType().Equals(typeof(string)))
				{
					foreach(object Element in Ar)
					{
						SW.WriteLine(Element.ToString());
					}
				}
				else
				{
					foreach(object Element in Ar)
					{
						// Each class element is enclosed in tags of the array's name, which the
						// reader reads it up to.
						UniversalSaveToXML(SW, Element, Name);
					}	
				}
			}
		}

		private static void WriteString(StreamWriter SW, string Obj)
		{
			SW.WriteLine(Obj);
		}

		private static void WriteValueType(StreamWriter SW, object Obj)
		{
			SW.WriteLine(Obj.ToString());
		}

		private static void WriteObject(StreamWriter SW, object Obj)
		{
			// Only public properties are written, each as a block named after the property.
			PropertyInfo[] PIs = Obj.GetType().GetProperties();
			foreach(PropertyInfo PI in PIs)
			{
				UniversalSaveToXML(SW, PI.GetValue(Obj,null), PI.Name);	
			}
		}

		public static void ReadFromXMLFile(string FileName, object Obj, string Name)
		{
			FileInfo FI = new FileInfo(FileName);
			if(!FI.Exists)
				return;
			StreamReader SR = new StreamReader(FileName, Encoding.UTF8);
			try
			{
				SR.ReadLine();
				UniversalReadFromXML(SR, Obj, Name);
			}
			finally
			{
				SR.Close();
			}
		}

		private static void UniversalReadFromXML(StreamReader SR, object Obj, string Name)
		{
			if(Obj == null)
				return;

			Type Tp = Obj.GetType();
			string Res;
			string EndName = "</" + Name + ">";

			do
			{
				Res = SR.ReadLine().Trim();
				if(Res.Equals(EndName))
					break;

				// Stripping the first and last characters turns "<Figures>" into "Figures". A
				// closing tag such as "</Figures>" becomes "/Figures", matches no property and is
				// skipped by the continue.
				if(Res.Length > 2)
					Res = Res.Substring(1, Res.Length-2);
				PropertyInfo CurPI = Tp.GetProperty(Res);
				if(CurPI == null)
					continue;

				if(CurPI.PropertyType.IsEnum)
				{
					ReadEnumFromXML(SR, Obj, CurPI);
				}
				else if(CurPI.PropertyType.IsValueType)
				{
					ReadValueTypeFromXML(SR, Obj, CurPI);
				}
				else if(CurPI.PropertyType.Equals(typeof(string)))
				{
					ReadStringFromXML(SR, Obj, CurPI);
				}
				else if(CurPI.PropertyType.IsArray)
				{
					ReadArrayFromXML(SR, Obj, CurPI);
				}
				else 
				{
					ReadObjectFromXML(SR, Obj, CurPI);
				}	
			}while(true);
		}

		private static void ReadEnumFromXML(StreamReader SR, object Obj, PropertyInfo PI)
		{
			string Res = SR.ReadLine().Trim();
			try
			{
				PI.SetValue(Obj, Enum.Parse(PI.PropertyType, Res), null);
			}
			catch(Exception) {};
		}

		private static void ReadValueTypeFromXML(StreamReader SR, object Obj, PropertyInfo PI)
		{
			string Res = SR.ReadLine().Trim();
			// The property's type needs a public static Parse(string), as SettingsColor has, for
			// its text to be read back; a parse failure leaves the property at its old value.
			MethodInfo MI = PI.PropertyType.GetMethod("Parse", new Type[] {typeof(string)});
			object[] ParamArray = new object[1];
			ParamArray[0] = Res;
			try
			{
				PI.SetValue(Obj, MI.Invoke(null, ParamArray), null);
			}
			catch(Exception)
			{};
			Res = SR.ReadLine(); // Closer string
		}

		private static void ReadStringFromXML(StreamReader SR, object Obj, PropertyInfo PI)
		{
			string Res = SR.ReadLine().Trim();
			try
			{
				PI.SetValue(Obj, Res, null);
			}
			catch(Exception) {};
			Res = SR.ReadLine(); // Closer string
		}

		/// <summary>
		/// Scans forward to the Amount tag and then to ElementType, so it expects the layout
		/// WriteArray produces; an empty array leaves the property untouched.
		/// </summary>
		private static void ReadArrayFromXML(StreamReader SR, object Obj, PropertyInfo PI)
		{
			int length = 0;
			string Res;
			do
			{
				Res = SR.ReadLine().Trim();
			}while(!Res.Equals("<Amount>"));

			length = int.Parse(SR.ReadLine().Trim());
			Res = SR.ReadLine();
			if(length < 1)
			{
				return;
			}

			do
			{
				Res = SR.ReadLine().Trim();
			}while(!Res.Equals("<ElementType>"));
			// The stored name is not assembly-qualified, so Type.GetType resolves it only from the
			// calling assembly or the core library.
			Type EltType = Type.GetType(SR.ReadLine().Trim());
			Res = SR.ReadLine();

			Array ObjArr = Array.CreateInstance(EltType, length);
			if(EltType.IsValueType || EltType.Equals(typeof(string)))
			{
				for(int ii=0;ii<ObjArr.Length;ii++)
				{
					if(EltType.IsValueType)
					{
						Res = SR.ReadLine().Trim();
						MethodInfo MI = EltType.GetMethod("Parse", new Type[] {typeof(string)});
						object[] ParamArray = new object[1];
						ParamArray[0] = Res;
						ObjArr.SetValue(MI.Invoke(null, ParamArray), ii);
					}
					else
					{
						ObjArr.SetValue(SR.ReadLine().Trim(), ii);
					}
				}
			}
			else
			{// classes:
				// Class elements are first created with their parameterless constructor, then each
				// is filled from its own block, whose closing tag carries the array property's
				// name.
				for(int ii=0;ii<ObjArr.Length;ii++)
				{
					ConstructorInfo CI = EltType.GetConstructor(new Type[] {});
					ObjArr.SetValue(CI.Invoke(new object[] {}), ii);
				}
				foreach(object T in ObjArr)
				{
					UniversalReadFromXML(SR, T, PI.Name);
				}
			}
			PI.SetValue(Obj, ObjArr, null);
		}

		private static void ReadObjectFromXML(StreamReader SR, object Obj, PropertyInfo PI)
		{
			// Fills the object the property already holds rather than creating a new one.
			UniversalReadFromXML(SR, PI.GetValue(Obj,null), PI.Name);
		}

	}
}
