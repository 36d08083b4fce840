/*
 * Stands in for UnityEngine.Debug under the same name, so inside the DorteRia namespace a plain
 * Debug.Log call reaches this class, which forwards each message to Unity and also formats it into
 * a timestamped line. Every Log, LogWarning, LogError and LogException overload goes through
 * WriteLog. On first use WriteLog opens a log file for the process run. It builds each line in the
 * shared outputString buffer, keeps it in a 100-line in-memory history and appends it to the file.
 * Extra arguments are dumped by reflection: MakeContext picks a branch per value and the MakeBy*
 * helpers recurse through non-public fields, arrays, List and Dictionary values, all writing into
 * that same buffer.
 */
using UnityEngine;
using System.Diagnostics;

using System.Collections.Generic;
using System.Reflection;
using System;

using System.IO;
using System.Text;

/// <summary>
/// UnityEngine.Debug 를 재정의 하여 Debug.Log 형태로 그대로 사용이 가능하면서 확장된 기능 추가
/// 1. File Write
/// 2. GameObject 상태 출력
/// 3. Context 출력
/// </summary>
namespace DorteRia
{
public static class Debug
{
	/// <summary>
	/// Shared line buffer, cleared and refilled on every WriteLog call; it also acts as the
	/// initialisation flag, since WriteLog calls InitializeFileInfo only while it is null.
	/// </summary>
	static StringBuilder outputString 	= null;
	/// <summary>
	/// Writer for the log file; while it is null, WriteLog keeps lines only in _listLog.
	/// </summary>
	static StreamWriter streamWriter 	= null;	
	/// <summary>
	/// Full path of the log file, built once in InitializeFileInfo.
	/// </summary>
	static string localFilePath			= string.Empty;

	// directory를 생성하고 filepath를 설정한다
	private static void InitializeFileInfo()
	{
		// Assigned first, so if opening the file below throws, later WriteLog calls see a non-null
		// buffer and do not retry initialisation.
		outputString 	= new StringBuilder();					

		// Directory를 만든다.
		localFilePath = System.IO.Path.Combine(Application.persistentDataPath, "Log");	

		// CreateDirectory does nothing when the folder already exists, so every run writes into
		// the same Log folder.
		System.IO.Directory.CreateDirectory(localFilePath);

		// The name is the start time as yyyyMMdd_HHmmss plus a fixed suffix, so each run gets its
		// own file.
		localFilePath = localFilePath +"/"+ DateTime.Now.ToString ("yyyyMMdd_HHmmss");
		localFilePath += "_DorteRia.txt";

		// FileMode.Create truncates any existing file of that name, and FileShare.ReadWrite lets
		// other readers open the file while this writer holds it.
		System.IO.FileStream fileStream = System.IO.File.Open(localFilePath, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite);
		streamWriter = new System.IO.StreamWriter(fileStream, Encoding.UTF8);
		// AutoFlush pushes each Write to the file at once, so lines already written are kept even
		// if the writer is never closed.
		streamWriter.AutoFlush = true;		
	}

	// Debug.Log 에서 사용함. (stackframe을 3개스택 지날때)
	private static void WriteLog( string lastMsg)
	{		
		// Depth 3 skips the int overload, this overload and the public Log method, so the recorded
		// method is the one that called Log; this call binds to the params overload with an empty
		// contexts array.
		WriteLog( 3, lastMsg);		
	}

	// Debug.Log 에서 사용함. 
	private static void WriteLog( string lastMsg, params object[] contexts)	
	{
		// Callers pass their argument array straight through as contexts, so every element is
		// dumped by MakeContext.
		WriteLog(3, lastMsg, contexts);
	}

	//위에 WriteLog 실제 실행되는 메소드 (filewrite)
	//nStackFrame이란, WriteLog를 호출한 mothod가 몇개나 쌓여있는지
	// (Debug.Log() -> WriteLog() 하면 2개)
	private static void WriteLog( int nStackFrame, string lastMsg, params object[] contexts)
	{
		// The first call creates the buffer and opens the file.
		if (null == outputString)
		{
			InitializeFileInfo();
		}

		try
		{
			outputString.Remove( 0, outputString.Length);
		}
		catch (System.ArgumentOutOfRangeException)
		{
		}

		// Frame 0 is this method; with depth 3 it is the caller of the public logging method, so
		// calling this overload along a path of a different depth would record a different method.
		StackFrame stackFrame	= new StackFrame( nStackFrame);
		//filting 할필요 없음.

		System.DateTime CurrentTime = System.DateTime.Now;
		// Line layout: date and time to milliseconds, declaring type and method, message, then the
		// quoted context dump, comma separated and ended by CRLF; a call from Player.Update
		// logging hit ends in ,Player.Update(),hit.
		outputString.Append( CurrentTime.ToString( "yyyy/MM/dd,HH:mm:ss.fff,"));
		outputString.AppendFormat( "{0}.{1}()",

			stackFrame.GetMethod().DeclaringType.Name,
			stackFrame.GetMethod().Name);			
		outputString.Append( ",");

		// An empty message adds nothing after the comma, as with the params overloads, which pass
		// string.Empty.
		if (0 < lastMsg.Length)
			outputString.Append( lastMsg);

		// The dump contains newlines, so one quoted entry can span several text lines in the file.
		if (0 < contexts.Length)
		{
			outputString.Append( ",\"");

			//Parameter 내 변수로 출력
			MakeContext(contexts);

			outputString.Append( "\"");
		}
		outputString.Append( "\r\n");
		
		string outputLine =  outputString.ToString();

		//List중복 쌓이지 않도록
		_listLog.Add(outputLine);
		// Keeps only the newest MAX_LOG_LINE entries: adding the 101st drops the oldest, so the
		// list never holds more than 100.
		if(_listLog.Count > MAX_LOG_LINE)
		{
			_listLog.RemoveAt(0);
		}
		
		if (null != streamWriter)
			streamWriter.Write(outputLine);
		
	}

	//파라미터 변수 parsing
	private static void MakeContext(params object[] contexts)
	{

		if (null == contexts) return;

		for (int i=0; i<contexts.Length; i++)
		{
			// A null element gets a notice line instead of a dump, and the loop continues with the
			// next index.
			if (null == contexts[i])
			{
				outputString.AppendFormat("parameter[{0}]이 null입니다\n",i);
				continue;
			}

			System.Type type = contexts[i].GetType();
			// Only non-public instance fields are listed. A type with only public fields, a primitive,
			// a string, a List or a Dictionary falls through to the array, generic, or ToString branches.
			FieldInfo[] fields = GetMemberFields(type);

			// Branch order is enum, then a type with non-public instance fields, then array, then
			// generic, and finally plain ToString.
			if (type.IsEnum)
			{
				outputString.AppendFormat("{0}={1}\n", type.Name, contexts[i].ToString());
			}
			else if(0 < fields.Length)	// 내부에 멤버가 있는 경우
			{
				//"클래스 명 출력"
				outputString.AppendFormat("{0}\n", type.Name);

				outputString.Append("{\n");
				
				// Fields start one indent level, four spaces, in from the type name and braces.
				MakeByField(1, fields, contexts[i]);

				outputString.Append("}\n");
			}
			else
			{
				// BaseType is System.Array for any array type, so string[] and int[] both take
				// this branch.
				if(type.BaseType == typeof(System.Array))		//Array의 경우
				{
					MakeByArray(0, contexts[i]);
				}
				else if(type.IsGenericType == true)				//Generic type의 경우 (List, Dictionary 등)
				{
					MakeByGeneric(0, contexts[i]);
				}
				else
				{
					// Primitives, strings and anything else left print as TypeName=ToString(), for
					// example Int32=5.
					outputString.AppendFormat("{0}={1}\n", type.Name, contexts[i].ToString());
				}
			}
		}
	}

	// (배열) UnityEngine string[] , int[] 지원
	private static void MakeByArray(int indent, object context)
	{
		System.Type type = context.GetType();
		System.Array arContext = context as System.Array;

		// Writes the array type name, then its elements inside braces one level deeper.
		outputString.Append( MakeSpaceByIndent(indent));
		outputString.AppendFormat("{0}\n", type.Name);

		outputString.Append(MakeSpaceByIndent(indent));
		outputString.Append("{\n");

		OutputStringByArray(indent+1, arContext);	

		outputString.Append(MakeSpaceByIndent(indent));
		outputString.Append("}\n");
	}

	// Generic List, Dictionary
	private static void MakeByGeneric(int indent, object context)
	{
		System.Type type = context.GetType();

		// Only the open definitions Dictionary<,> and List<> are expanded; any other generic type
		// prints TypeName=ToString().
		if(type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
		{
			MakeByGenericDictionary(indent, context);
		}
		else if(type.GetGenericTypeDefinition() == typeof(List<>))
		{
			MakeByGenericList(indent, context);
		}
		else
		{
			outputString.Append(MakeSpaceByIndent(indent));
			outputString.AppendFormat("{0}={1}", type.Name, context.ToString());
		}
	}
	// 클래스 멤버 변수 처리
	private static void MakeByField(int indent, FieldInfo[] fields, object context)
	{
		for (int j=0; j<fields.Length; j++)
		{
			FieldInfo field = fields[j];
			System.Type type = field.FieldType;

			FieldInfo[] subFields = GetMemberFields(field.FieldType);

			// Enum fields print (Type)name=value; a field whose type has non-public fields and
			// whose value is not null is expanded one level deeper; a null object field and every
			// other field fall to the array, generic or plain branches.
			if (type.IsEnum)
			{
				outputString.Append(MakeSpaceByIndent(indent));
				// string으로 Enum 문자 출력
				outputString.AppendFormat("({0}){1}={2}\n", field.FieldType.Name, field.Name, field.GetValue(context));


			}
			else if (0 < subFields.Length && null != field.GetValue(context))	// 내부에 멤버가 있는 경우
			{
				outputString.Append(MakeSpaceByIndent(indent));
				outputString.AppendFormat("({0}){1}\n", field.FieldType.Name, field.Name);

				outputString.Append(MakeSpaceByIndent(indent));
				outputString.Append("{\n");

				// Each nested object adds one indent level, so the depth of the output follows the
				// depth of the object graph.
				MakeByField(indent+1, subFields, field.GetValue(context));

				outputString.Append( MakeSpaceByIndent( indent));
				outputString.Append("}\n");
			}
			else
			{
				if(type.BaseType == typeof(System.Array))		//Array의 경우
				{
					MakeFieldByArray(indent, field, type, context);
				}
				else if(type.IsGenericType == true)				//Generic type의 경우 (List, Dictionary 등)
				{
					MakeFieldByGeneric(indent, field, type, context);
				}
				else
				{
					outputString.Append(MakeSpaceByIndent(indent));
					// A null value prints as (Type)name= with nothing after the equals sign, since
					// AppendFormat writes a null argument as empty.
					outputString.AppendFormat("({0}){1}={2}\n", field.FieldType.Name, field.Name, field.GetValue(context));
				}
			}
		}
	}

	//변수: Array
	private static void MakeFieldByArray(int indent, FieldInfo field, System.Type type, object context)
	{
		// The as cast yields null both for a null field and for a non-array value.
		System.Array array = field.GetValue(context) as System.Array;

		// A null array field prints nothing at all, like a null list field.
		if (array == null)
			return;

		outputString.Append(MakeSpaceByIndent(indent));
		outputString.AppendFormat("({0}){1}\n", field.FieldType.Name, field.Name);

		outputString.Append(MakeSpaceByIndent(indent));
		outputString.Append("{\n");

		OutputStringByArray(indent+1, array);

		outputString.Append(MakeSpaceByIndent(indent));
		outputString.Append("}\n");
	}

	//변수:	List, Dictionary
	private static void MakeFieldByGeneric(int indent, FieldInfo field, System.Type type, object context)
	{
		// List<> is tested first here and Dictionary<,> first in MakeByGeneric; the two cannot
		// both match, so the order does not change the result.
		if(type.GetGenericTypeDefinition() == typeof(List<>))
		{
			MakeFieldByGenericList(indent, field, context);
		}
		else if(type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
		{
			MakeFieldByGenericDictionary(indent, field, context);
		}
		else
		{
			outputString.Append(MakeSpaceByIndent(indent));
			outputString.AppendFormat("({0}){1}={2}", field.FieldType.Name, field.Name, field.GetValue(context));
		}
	}

	// Generic list
	private static void MakeByGenericList(int indent, object context)
	{
		// Items are copied out through the non-generic IEnumerable, so any List<T> works without
		// knowing T.
		List<object> items = new List<object>();

		System.Collections.IEnumerator iEnum = (context as System.Collections.IEnumerable).GetEnumerator();
		while(iEnum.MoveNext() == true)
		{
			items.Add(iEnum.Current);
		}

		outputString.Append(MakeSpaceByIndent(indent));
		outputString.AppendFormat("{0} (Count:{1})\n", context.GetType().Name, items.Count); //context.GetType():Generic type 명 추출용. 예) List`1

		outputString.Append(MakeSpaceByIndent(indent));
		outputString.Append("{\n");

		for(int i = 0; i < items.Count; i++)
		{
			object ListContext = items[i];
			// A null item is treated as object, which has no fields, so it prints as (Object)[i]=
			// with an empty value.
			System.Type ListContextType = (null == ListContext) ? typeof(object) : ListContext.GetType();

			FieldInfo[] ListFields = GetMemberFields(ListContextType);

			// Items with non-public fields are expanded under a (Type)[index] header; others print
			// inline, so an int 7 at index 2 gives (Int32)[2]=7.
			if (0 < ListFields.Length)	// 내부에 멤버가 있는 경우	
			{
				outputString.Append(MakeSpaceByIndent(indent+1));
				outputString.AppendFormat("({0})[{1}]\n", ListContextType.Name, i);

				outputString.Append(MakeSpaceByIndent(indent+1));
				outputString.Append("{\n");

				// Key, Value는 모두 클래스 이거나 string이어야만 함
				MakeByField(indent+2, ListFields, ListContext);

				outputString.Append(MakeSpaceByIndent(indent+1));
				outputString.Append("}\n");
			}
			else
			{
				outputString.Append(MakeSpaceByIndent(indent+1));
				outputString.AppendFormat("({0})[{1}]={2}\n", ListContextType.Name, i, ListContext);
			}
		}
		
		outputString.Append(MakeSpaceByIndent(indent));
		outputString.Append("}\n");
	}

	// Generic dictionary
	private static void MakeByGenericDictionary(int indent, object context)
	{
		// Entries are copied into a Dictionary<object, object> by reading the Key and Value
		// properties of each KeyValuePair through reflection, so any Dictionary<K,V> works without
		// knowing its type arguments.
		Dictionary<object, object> entries = new Dictionary<object, object>();

		System.Collections.IEnumerator iEnum = (context as System.Collections.IEnumerable).GetEnumerator();
		while(iEnum.MoveNext() == true)
		{
			System.Type KeyValuePairType = iEnum.Current.GetType();
			entries.Add(KeyValuePairType.GetProperty("Key").GetValue(iEnum.Current,null), KeyValuePairType.GetProperty("Value").GetValue(iEnum.Current,null));
		}

		outputString.Append(MakeSpaceByIndent(indent));
		outputString.AppendFormat("{0} (Count:{1})\n", context.GetType().Name, entries.Count); //context.GetType():Generic type 명 추출용. 예) Dictionary`2

		outputString.Append(MakeSpaceByIndent(indent));
		outputString.Append("{\n");

		foreach(object Key in entries.Keys)
		{
			object DictionaryContext = entries[Key];
			System.Type DictionaryContextType = (null == DictionaryContext) ? typeof(object) : DictionaryContext.GetType();

			FieldInfo[] DictionaryFields = GetMemberFields(DictionaryContextType);

			if (0 < DictionaryFields.Length)	// 내부에 멤버가 있는 경우	
			{
				outputString.Append(MakeSpaceByIndent(indent+1));
				// The key appears only through its ToString(); a key whose type has fields is not
				// expanded.
				outputString.AppendFormat("({0})[{1}]\n", DictionaryContextType.Name, Key.ToString());

				outputString.Append(MakeSpaceByIndent(indent+1));
				outputString.Append("{\n");

				// Key, Value는 모두 클래스 이거나 string이어야만 함
				MakeByField(indent+2, DictionaryFields, DictionaryContext);

				outputString.Append(MakeSpaceByIndent(indent+1));
				outputString.Append("}\n");
			}
			else
			{
				outputString.Append(MakeSpaceByIndent(indent+1));
				outputString.AppendFormat("({0})[{1}]={2}\n", DictionaryContextType.Name, Key.ToString(), DictionaryContext);
			}
		}
		
		outputString.Append(MakeSpaceByIndent(indent));
		outputString.Append("}\n");
	}

	// 변수: Generic List
	private static void MakeFieldByGenericList(int indent, FieldInfo field, object context)
	{
		// A null list field prints nothing; an empty one prints the header with Count:0 and empty
		// braces.
		object value = field.GetValue(context);

		if (value == null)
			return;

		List<object> items = new List<object>();

		System.Collections.IEnumerator iEnum = (value as System.Collections.IEnumerable).GetEnumerator();
		while(iEnum.MoveNext() == true)
		{
			items.Add(iEnum.Current);
		}

		outputString.Append(MakeSpaceByIndent(indent));
		outputString.AppendFormat("({0}){1} (Count:{2})\n", field.FieldType.Name, field.Name, items.Count); //field.FieldType.Name:Generic type 명 추출용. 예) List`1

		outputString.Append(MakeSpaceByIndent(indent));
		outputString.Append("{\n");

		for(int i = 0; i < items.Count; i++)
		{
			object ListContext = items[i];
			System.Type ListContextType = (null == ListContext) ? typeof(object) : ListContext.GetType();

			FieldInfo[] ListFields = GetMemberFields(ListContextType);

			if (0 < ListFields.Length)	// 내부에 멤버가 있는 경우	
			{
				outputString.Append(MakeSpaceByIndent(indent+1));
				outputString.AppendFormat("({0})[{1}]\n", ListContextType.Name, i);

				outputString.Append(MakeSpaceByIndent(indent+1));
				outputString.Append("{\n");

				// Key, Value는 모두 클래스 이거나 string이어야만 함
				MakeByField(indent+2, ListFields, ListContext);

				outputString.Append(MakeSpaceByIndent(indent+1));
				outputString.Append("}\n");
			}
			else
			{
				outputString.Append(MakeSpaceByIndent(indent+1));
				outputString.AppendFormat("({0})[{1}]={2}\n", ListContextType.Name, i, ListContext);
			}
		}
		
		outputString.Append(MakeSpaceByIndent(indent));
		outputString.Append("}\n");

	}

	// 변수: Generic Dictionary
	private static void MakeFieldByGenericDictionary(int indent, FieldInfo field, object context)
	{
		object value = field.GetValue(context);

		// A null dictionary field prints nothing at all, like a null list field.
		if (value == null)
			return;

		// Same reflection copy as in MakeByGenericDictionary, with the field's type and name in
		// the header.
		Dictionary<object, object> entries = new Dictionary<object, object>();

		System.Collections.IEnumerator iEnum = (value as System.Collections.IEnumerable).GetEnumerator();
		while(iEnum.MoveNext() == true)
		{
			System.Type KeyValuePairType = iEnum.Current.GetType();
			entries.Add(KeyValuePairType.GetProperty("Key").GetValue(iEnum.Current,null), KeyValuePairType.GetProperty("Value").GetValue(iEnum.Current,null));
		}

		outputString.Append(MakeSpaceByIndent(indent));
		outputString.AppendFormat("({0}){1} (Count:{2})\n", field.FieldType.Name, field.Name, entries.Count); //field.FieldType.Name:Generic type 명 추출용. 예) Dictionary`2

		outputString.Append(MakeSpaceByIndent(indent));
		outputString.Append("{\n");

		foreach(object Key in entries.Keys)
		{
			object DictionaryContext = entries[Key];
			System.Type DictionaryContextType = (null == DictionaryContext) ? typeof(object) : DictionaryContext.GetType();

			FieldInfo[] DictionaryFields = GetMemberFields(DictionaryContextType);

			if (0 < DictionaryFields.Length)	// 내부에 멤버가 있는 경우	
			{
				outputString.Append(MakeSpaceByIndent(indent+1));
				outputString.AppendFormat("({0})[{1}]\n", DictionaryContextType.Name, Key.ToString());

				outputString.Append(MakeSpaceByIndent(indent+1));
				outputString.Append("{\n");

				// Key, Value는 모두 클래스 이거나 string이어야만 함
				MakeByField(indent+2, DictionaryFields, DictionaryContext);

				outputString.Append(MakeSpaceByIndent(indent+1));
				outputString.Append("}\n");
			}
			else
			{
				outputString.Append(MakeSpaceByIndent(indent+1));
				outputString.AppendFormat("({0})[{1}]={2}\n", DictionaryContextType.Name, Key.ToString(), DictionaryContext);
			}
		}
		
		outputString.Append(MakeSpaceByIndent(indent));
		outputString.Append("}\n");
	}

	private static void OutputStringByArray(int indent, object context)
	{
		System.Array arContext = context as System.Array;
		// Elements with non-public fields get a header one level deeper than indent and their
		// fields two levels deeper; other elements print at indent itself as (Type)[index]=value.
		for (int j=0; j< arContext.Length; j++)
		{
			var element = arContext.GetValue(j);
			// A null element is treated as object and prints with an empty value.
			System.Type type = (null == element) ? typeof(object) : element.GetType();

			FieldInfo[] fields = GetMemberFields(type);

			if (0 < fields.Length)	// 내부에 멤버가 있는 경우	
			{
				outputString.Append(MakeSpaceByIndent(indent+1));
				outputString.AppendFormat("({0})[{1}]\n", type.Name, j);

				outputString.Append(MakeSpaceByIndent(indent+1));
				outputString.Append("{\n");
							
				MakeByField(indent+2, fields, element);

				outputString.Append(MakeSpaceByIndent(indent+1));
				outputString.Append("}\n");
			}
			else
			{
				outputString.Append(MakeSpaceByIndent(indent));
				outputString.AppendFormat("({0})[{1}]={2}\n", type.Name, j, element);
			}


		}
	}

	// The non-public fields a value is expanded by. A primitive or a string prints its value and a
	// List or Dictionary its items, so these get none.
	private static FieldInfo[] GetMemberFields(System.Type type)
	{
		if (type.IsPrimitive || type == typeof(string) || (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(List<>) || type.GetGenericTypeDefinition() == typeof(Dictionary<,>))))
			return new FieldInfo[0];
		return type.GetFields(BindingFlags.NonPublic | BindingFlags.Instance);
	}

	/// <summary>
	/// Four spaces per level: indent 2 gives eight spaces, and zero or a negative value gives an
	/// empty string.
	/// </summary>
	private static string MakeSpaceByIndent(int indent)
	{
		string indentspace = string.Empty;

		while (indent > 0)
		{
			indentspace += "    ";
			indent--;
		}
		return indentspace;
	}

	[Conditional("DORTERIA_MOBILE_DEV")]
    [Conditional("DORTERIA_REAL_RELEASE_DEBUG")]
	public static void Log(object message)
	{
		// When bWrite is false, the method returns before anything is written or forwarded.
		if(false == bWrite) return;
		
		// The file line carries message.ToString() and no context dump.
		WriteLog(message.ToString());
		UnityEngine.Debug.Log(message.ToString());
	}

	// Debug.Log은 원래 파라미터가 1개 밖에 없지만 여러 개 사용 할 수 있도록
	[Conditional("DORTERIA_MOBILE_DEV")]
    [Conditional("DORTERIA_REAL_RELEASE_DEBUG")]
	public static void Log(params object[] message)
	{
		if(false == bWrite) return;

		WriteLog(string.Empty, message);
		// Unity gets the elements joined by ", ", while the file line gets them as a quoted
		// context dump.
		UnityEngine.Debug.Log(string.Join(", ", message));
	}

	//current object context info
	[Conditional("DORTERIA_MOBILE_DEV")]
    [Conditional("DORTERIA_REAL_RELEASE_DEBUG")]
	public static void Log(object message, UnityEngine.Object context)
	{
		if(false == bWrite) return;
		
		// The UnityEngine.Object context goes only to Unity's console; the file line records just
		// the message.
		WriteLog(message.ToString());
		UnityEngine.Debug.Log(message.ToString(), context);
	}

	[Conditional("DORTERIA_MOBILE_DEV")]
    [Conditional("DORTERIA_REAL_RELEASE_DEBUG")]
	public static void LogWarning(object message)
	{
		if(false == bWrite) return;

		WriteLog(message.ToString());
		UnityEngine.Debug.LogWarning(message.ToString());
	}

	[Conditional("DORTERIA_MOBILE_DEV")]
    [Conditional("DORTERIA_REAL_RELEASE_DEBUG")]
	public static void LogWarning(object message, UnityEngine.Object context)
	{
		if(false == bWrite) return;
		
		WriteLog(message.ToString());
		UnityEngine.Debug.LogWarning(message.ToString(), context);
	}

	[Conditional("DORTERIA_MOBILE_DEV")]
    [Conditional("DORTERIA_REAL_RELEASE_DEBUG")]
	public static void LogWarning(params object[] message)
	{
		if(false == bWrite) return;

		WriteLog(string.Empty, message);
		UnityEngine.Debug.LogWarning(string.Join(", ", message));
	}

	//Error는 set 스타일
    public static void LogError(object message)
    {
		// Errors skip the bWrite check and carry no Conditional attribute, so they are logged in
		// every build.
		WriteLog(message.ToString());
		RecordCustomException(message.ToString());
		UnityEngine.Debug.LogError(message.ToString());
    }

	//contextObject DEV clinet에서만 확인.
    public static void LogError(object message, UnityEngine.Object context)
    {	
    	WriteLog(message.ToString());
		RecordCustomException(message.ToString());
    	UnityEngine.Debug.LogError(message.ToString(), context);
    }

	public static void LogError(params object[] message)
    {
		WriteLog(string.Empty, message);

		string messageAll = string.Empty;
		// messageAll starts empty and each step puts the previous text before the next element, so
		// ("a", 1) gives ", a, 1" with a leading separator, while Unity gets "a, 1".
		for(int i=0, nCount=message.Length; i<nCount; i++)
		{
			messageAll = string.Format("{0}, {1}",messageAll, message[i]);
		}
		RecordCustomException(messageAll);
		UnityEngine.Debug.LogError(string.Join(", ", message));
    }

    public static void LogException(Exception exception)
    {   
		// The exception text is passed as the single context element, so the file line has an
		// empty message followed by a quoted String=... dump.
		WriteLog(string.Empty, exception.ToString());
		// StackTrace is null for an exception that was never thrown, hence the fallback to an
		// empty string.
		RecordCustomException(exception.StackTrace ?? string.Empty);
		UnityEngine.Debug.LogException(exception);    	
    }

    public static void LogException(Exception exception, UnityEngine.Object context)
    {
		WriteLog(string.Empty, exception.ToString());
		RecordCustomException(exception.StackTrace ?? string.Empty);
		UnityEngine.Debug.LogException(exception, context);    	
    }

	private static void RecordCustomException(string strMessage_)
	{
	}


	// 코드 내에서 파일라이팅 하지 못하도록 강제로 끈다.
	private static bool bWrite = true;
	/// <summary>
	/// Cap on _listLog entries, applied in WriteLog.
	/// </summary>
	private const int MAX_LOG_LINE = 100;
	private static List<string> _listLog = new List<string>();

	/// <summary>
    /// 디버그 정보 출력.
    /// </summary>
    public static bool isDebugBuild
    {
        get { return UnityEngine.Debug.isDebugBuild; }
    }
	
	/// <summary>
	/// 로그 리스트 반환
	/// </summary>
	public static List<string> logList
	{
		// Returns the list object itself, so callers see new lines appear and the oldest
		// disappear.
		get { return _listLog; }
	}
}
}
