/*
 * Sends RPC calls to a game server one at a time and decodes replies in a custom binary format.
 * Call and CallWithLoadingProgress stamp each call with the session key and a rising sequence
 * number, encode it and queue it. The queue head is the request in flight and stays there until
 * its reply decodes, so a retry resends it unchanged. GatewayCaller then runs the callback and
 * sends the next request, or shows a retry or return-to-title popup. Most static members work
 * through the nmr instance, so one NetworkManager must have run Awake first.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using EnumberatorExtensions;
using NetworkExtentions;

public class NetworkManager : MonoBehaviour
{
    private static int count;
    private static float time;
    /// <summary>
    /// Set by the first Awake; requests, coroutines and packet coding all run through it.
    /// </summary>
    public static NetworkManager nmr;
	/// <summary>
	/// Pending requests in call order; the head is the one sent, and it is removed only after its
	/// reply decodes.
	/// </summary>
	private Queue wwwQueue = new Queue();
	private Dictionary<string , WWW> queryHistory = new Dictionary<string, WWW>() ;
	/// <summary>
	/// One queued call, holding the encoded packet and typed callback so that a retry can resend
	/// the same bytes.
	/// </summary>
	class Request<T> : IRequest
	{
		public string url;
		public byte[] data;
        public Action<T> callback;
        public bool checkTimeOut = false;

		/// <summary>
		/// Each run makes a new WWW that POSTs the data, so a retry is a fresh request with the
		/// same sequence number; the timeout watchdog runs only when checkTimeOut is set.
		/// </summary>
		public void Do()
		{
			WWW www = new WWW (url, data);
            if(checkTimeOut)
                nmr.StartCoroutine (CheckTimeOut (www));

            nmr.StartCoroutine(NetworkManager.GatewayCaller<T> (www, callback));
        }
	}

	/// <summary>
	/// Lets the untyped queue hold requests of any result type and start them through Do.
	/// </summary>
	interface IRequest
	{
		void Do();
	}

	/// <summary>
	/// Tags 1 to 13 come from GetTypeIndex; 20 to 22 are only read, for 7-bit positive and negative
	/// integers and doubles; a tag of 32 or more is MaxType plus an index into the packet's type
	/// table, so the first custom type is 32.
	/// </summary>
	enum TypeIndex
	{
		Invalid = 0,
		Null = 1,
		Boolean = 2,
		Int8 = 3,
		Int16 = 4,
		Int32 = 5,
		Int64 = 6,
		Float32 = 7,
		Float64 = 8,
		Char = 9,
		String = 10,
		Collection = 11,
		Dictionary = 12,
		Object = 13,

		IntegerPos = 20,
		IntegerNeg = 21,
		Float = 22,

		MaxType = 32,
	}

	/// <summary>
	/// Sent as the first payload element of every call; empty until SetSessionKey runs.
	/// </summary>
	static string sessionKey = string.Empty;
	/// <summary>
	/// Sent as the second element and advanced for each encoded call, so the first three calls
	/// carry 1, 2 and 3; DisposeConnection restarts it at 1.
	/// </summary>
	static int sequence = 1;
   
	public static string GameServerUrl = "http://203.0.113.10/gateway.php";
	/// <summary>
	/// Seconds before CheckTimeOut gives up, counted in one-second polls.
	/// </summary>
	static float timeOut = 15f;
    static bool idle = true;
    /// <summary>
    /// Requests the watchdog gave up on; GatewayCaller drops their late replies so the retry path
    /// runs only once.
    /// </summary>
    static HashSet<WWW> timedOutRequests = new HashSet<WWW>();

    public static void ResetSequence(int seq){
        sequence = seq;
    }

    public static void testSequence()
    {
        ++sequence;
    }

    public static void SetSessionKey( string session ) { sessionKey = session; }

    void Awake()
    {
        Init();
    }
	
    void Init()
    {
        if(nmr == null)
        {
            nmr = this;
        }
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Shows the loading indicator and turns on the timeout watchdog; Call does neither.
    /// </summary>
    public static void CallWithLoadingProgress<T>(Action<T> callback, string funcname, params object[] args)
    {
        ServerLoading.Show();
        CallRpc(callback, funcname, true, args);
    }

    public static void Call<T>(Action<T> callback, string funcname, params object[] args)
    {
        CallRpc(callback, funcname, false, args);
    }

	static void CallRpc(string funcName, bool checkTimeOut, params object[] args)
	{
		// The payload is the session key, the sequence, then the arguments, so three arguments
		// give five elements.
		var packetData = new object[ args.Length + 2 ];
		packetData [ 0 ] = sessionKey;
		packetData [ 1 ] = sequence;
		++sequence;
		Array.Copy( args, 0, packetData, 2, args.Length );
        Debug.Log("CallRpc sequence : " + sequence);
        byte[] packet = nmr.EncodePacket ( funcName, packetData );

        RegisterRequest<object>(NetworkManager.GameServerUrl, packet, null, checkTimeOut);
	}

    static void CallRpc<T>(Action<T> callback, string funcName, bool checkTimeOut, params object[] args)
    {
        var packetData = new object[args.Length + 2];
        packetData[0] = sessionKey;
        packetData[1] = sequence;
        ++sequence;
        Array.Copy(args, 0, packetData, 2, args.Length);
        Debug.Log("CallRpc2 sequence : " + sequence + " ,funcName : " + funcName);
        byte[] packet = nmr.EncodePacket(funcName, packetData);

        RegisterRequest<T>(NetworkManager.GameServerUrl, packet, callback, checkTimeOut);
    }

	/// <summary>
	/// Hides loading, marks idle, restarts the sequence at 1 and drops every queued request.
	/// </summary>
	public static void DisposeConnection()
	{
        ServerLoading.Hide();
        NetworkManager.idle = true;
        NetworkManager.ResetSequence(1);
        nmr.wwwQueue.Clear();
	}
	
	/// <summary>
	/// A null decode or a non-sequence server error shows a retry popup and leaves the request at
	/// the queue head; a sequence error leads back to the title; any other result runs the
	/// callback, removes the head and sends the next request.
	/// </summary>
	static IEnumerator GatewayCaller<T>(WWW www, Action<T> callback)
	{
		yield return www;
		if (timedOutRequests.Remove(www))
			yield break;
		if(www != null)
		{
            if (www.isDone == false)
                throw new ApplicationException(www.error);

            // T guides how numbers and collections decode; any decode failure returns null.
            object result = nmr.DecodePacket (www.bytes, typeof(T));
			
			if (result == null)
			{
                Debug.Log("result is null");
                RetryRequest();
			}
			else if(result is ExceptionBridge)
			{
				ExceptionBridge exception = result as ExceptionBridge;

                Debug.Log(string.Format("Server Error Occurred: {1}\nCode: {0}", exception.ErrorCode, exception.ErrorString));
                // A sequence error goes back to the title, where the sequence restarts, because a
                // retry would resend the same number.
                if(exception.ErrorString.Contains("sequence"))
                    ReturnToIntro();
                else
                    RetryRequest();
            }
			else
			{
                ServerLoading.Hide();
				// call call back
                if(callback != null)
                    callback((T)result);
                // Removing the head first lets SendRequest send the next call, or mark idle if
                // none is left.
                DequeRequest();
                SendRequest();
			}
		}
	}

    /// <summary>
    /// Polls once a second while the request is neither done nor failed; after timeOut polls, 15 by
    /// default, it marks the request timed out and shows the retry popup.
    /// </summary>
    static IEnumerator CheckTimeOut(WWW www) {
        float time = 0;

        while(!www.isDone && String.IsNullOrEmpty(www.error) && time < timeOut){
            Debug.Log("CheckTimeOut : " + time);
            ++time;
            yield return new WaitForSeconds(1.0f);
        }

        if (time >= timeOut){

            Debug.Log("CheckTimeOut timeOut" );
            timedOutRequests.Add(www);
            ServerLoading.Hide();
            RetryRequest();
        }

    }

    /// <summary>
    /// The request is always enqueued so the head stays the one in flight; it is sent now only when
    /// idle.
    /// </summary>
    static void RegisterRequest<T> (string serverUrl, byte[] data, Action<T> callback, bool checkTimeOut)
	{
		Request<T> request = new Request<T> ();
		request.url = serverUrl;
		request.data = data;
		request.callback = callback;
        request.checkTimeOut = checkTimeOut;

        if(idle)
        {
            nmr.wwwQueue.Enqueue(request);
            SendRequest(request);
        }
        else
            nmr.wwwQueue.Enqueue(request);
	}

    /// <summary>
    /// Sends the given request, or else resends or sends the queue head, or else marks the manager
    /// idle.
    /// </summary>
    static void SendRequest(IRequest request = null)
    {
        if (request != null)
        {
            idle = false;
            request.Do();
        }
        else if(nmr.wwwQueue.Count > 0)
        {
            idle = false;
            var obj = (IRequest)nmr.wwwQueue.Peek();
            obj.Do();
        }
        else
        {
            idle = true;
        }
    }

    static void DequeRequest()
    {
        if (nmr.wwwQueue.Count > 0)
        {
            var data = (IRequest)nmr.wwwQueue.Dequeue();
        }
    }

    /// <summary>
    /// The popup's OK calls StartRetry, which resends the queue head; with no object tagged
    /// UICamera, no popup is shown.
    /// </summary>
    static void RetryRequest()
    {
        ServerLoading.ShowRetryPopup();
        GameObject go = GameObject.FindGameObjectWithTag("UICamera" );
        if( go)
        {
            NotifyPopup.Show( go, "LbRetryRequest", NotifyPopup.eDialogStyle.NOTIFY_OK, StartRetry, 330);
        }
    }

    static void ReturnToIntro()
    {
        ServerLoading.ShowRetryPopup();
        GameObject go = GameObject.FindGameObjectWithTag("UICamera");
        if (go)
        {
            NotifyPopup.Show(go, L.T("error.timeout.return.title"), NotifyPopup.eDialogStyle.NOTIFY_OK, ReturnTitle, 330);
        }
    }

    static void StartRetry(bool bfalg)
    {
        ServerLoading.RetryShow();

        SendRequest();
    }

    public static void ReturnTitle(bool bflag)
    {
        NetworkManager.DisposeConnection();
        GameData.state = GameState.LOGIN;
        LoadingManager.LoadScene(LoadingManager.LoadType.UI, "Intro");
    }

    public static byte[] EncPacket(string name, object[] args)
    {
        return nmr.EncodePacket(name, args);
    }

    public static object DecPacket(byte[] packet, Type returnType = null)
    {
        return nmr.DecodePacket(packet, returnType);
    }

	/// <summary>
	/// The body is written first because custom type names are only discovered while writing
	/// values; the header and type table then go in front of it.
	/// </summary>
	public byte[] EncodePacket(string name, object[] args)
	{
		List<string> typeNames = new List<string>( 16 );

		List<FieldInfo[]> fieldInfos = new List<FieldInfo[]>(16);

		byte[] data;
		using(BinaryWriter writer = new BinaryWriter(new MemoryStream(1024), Encoding.UTF8))
		{
			foreach(var arg in args)
			{
				WriteData(writer, typeNames, fieldInfos, arg);
			}
            data = ((MemoryStream)writer.BaseStream).ToArray();
        }

		using(BinaryWriter writer = new BinaryWriter(new MemoryStream(1024 + data.Length), Encoding.UTF8))
        {
			// Layout: bytes 'J' and 0xBE, the length-prefixed function name, the type count and
			// names, the argument count, then the body bytes with no length prefix.
			writer.Write ((byte)'J');
			writer.Write ((byte)0xbe);
			writer.Write (name);
			writer.Write7BitEncodedInt(typeNames.Count);

			foreach(string typeName in typeNames)
			{
				writer.Write (typeName);
			}

			writer.Write7BitEncodedInt(args.Length);
            writer.Write(data);

            data = ((MemoryStream)writer.BaseStream).ToArray();
			return data;
        }
    }

	/// <summary>
	/// Checks the header, rebuilds the type table and decodes only the first value after the
	/// argument count. Any exception, such as an unknown type name or a bad tag, is logged and
	/// becomes null, which GatewayCaller treats as a failed reply.
	/// </summary>
	public object DecodePacket(byte[] packet, Type returnType = null)
	{
        try
        {
            using (BinaryReader reader = new BinaryReader(new MemoryStream(packet)))
            {
                if (reader.ReadByte() != 'J' || reader.ReadByte() != 0xBE)
                {
                    Debug.Log(string.Format("Invalid Server Packet Header: {0}", Encoding.UTF8.GetString(packet)));
                    return null;
                }

                string funcionName = reader.ReadString();

                int length = (int)reader.Read7BitEncodedInt();

                List<Type> types = new List<Type>(length);
                List<FieldInfo[]> fieldInfosList = new List<FieldInfo[]>(length);
                for (int i =0;i<length;i++)
                {
                    // Type.GetType returns null for a name it cannot resolve, and the next line
                    // then throws into the catch.
                    Type type = Type.GetType(reader.ReadString());

                    var customAttr = type.GetCustomAttributes(typeof(NetSerializableAttribute), false);

                    if (customAttr.Length == 0)
                    {
                        Debug.Log("Can't deserialize a class not having a NetSerializable attribute.");
                        return null;
                    }

                    types.Add(type);

                    // Built as in GetTypeIndex; fields are matched by position, not by name, so
                    // both lists must agree.
                    fieldInfosList.Add(type.EnumerateFor(t => t != null, t => t.BaseType)
									.Select(t => t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
									.Select(current => current.Where(fieldInfo => fieldInfo.GetCustomAttributes(typeof(NetIgnoreAttribute), false).Length == 0 &&
																		  fieldInfo.GetCustomAttributes(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false).Length == 0 &&
																		  fieldInfo.FieldType.IsSubclassOf( typeof(MulticastDelegate))== false))
									.Aggregate((current, list) => current.Concat(list))
									.ToArray());
                }

                int numArgs = (int)reader.Read7BitEncodedInt();

                return ReadData(reader, types, fieldInfosList, returnType);
            }
        }
        catch(Exception e)
        {
            Debug.Log("NetworkManager::DecodePacket() exception : " + e.ToString());
            return null;
        }

    }

	/// <summary>
	/// Dictionary is tested before Collection because IDictionary extends ICollection; same-size
	/// signed and unsigned integers share a tag, and enums get their underlying type's tag through
	/// the type code.
	/// </summary>
	int GetTypeIndex(List<string> typeNames, List<FieldInfo[]> fieldInfos, Type type)
	{
		if(type == typeof(string))
		{
			return (int)TypeIndex.String;
		}
		else if(type.GetInterface("IDictionary") != null)
		{
			return (int)TypeIndex.Dictionary;
		}
		else if(type.GetInterface("ICollection") != null)
		{
			return (int)TypeIndex.Collection;
		}
        else if (type == typeof(object))
        {
            return (int)TypeIndex.Object;
        }


		switch(Type.GetTypeCode(type))
		{
		case  TypeCode.Boolean:
			return (int)TypeIndex.Boolean;

		case TypeCode.SByte:
		case TypeCode.Byte:
			return (int)TypeIndex.Int8;

		case TypeCode.Int16:
		case TypeCode.UInt16:
			return (int)TypeIndex.Int16;

		case TypeCode.Int32:
		case TypeCode.UInt32:
			return (int)TypeIndex.Int32;

		case TypeCode.Int64:
		case TypeCode.UInt64:
			return (int)TypeIndex.Int64;

		case TypeCode.Single:
			return (int)TypeIndex.Float32;

		case TypeCode.Double:
			return (int)TypeIndex.Float64;

		default:
			// Custom types are keyed by short name; a new one needs NetSerializable and gets its
			// field list at the same index.
			int index = typeNames.IndexOf(type.Name);

			if(index == -1)
			{
				var customAttr = type.GetCustomAttributes(typeof(NetSerializableAttribute), false);
				if(customAttr.Length == 0)
				{

					throw new PacketException(string.Format("Can't serialize a type {0} which doesn't have a NetSerializable attribute", type.ToString()));
				}

                index = typeNames.Count;
				typeNames.Add(type.Name);

                // Instance fields of the type and of each base type, minus NetIgnore,
                // compiler-generated (such as auto-property backing) and delegate fields.
                fieldInfos.Add(type.EnumerateFor(t => t != null, t => t.BaseType)
                             .Select(t => t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
                             .Select(current => current.Where(fieldInfo => fieldInfo.GetCustomAttributes(typeof(NetIgnoreAttribute), false).Length == 0 &&
                                                                   fieldInfo.GetCustomAttributes(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false).Length == 0 &&
                                                                    fieldInfo.FieldType.IsSubclassOf(typeof(MulticastDelegate)) == false))
                             .Aggregate((current, list) => current.Concat(list))
                             .ToArray());

            }



            return index + (int)TypeIndex.MaxType;
		}
	}
	
	/// <summary>
	/// returnType is the type the caller wants, or null when unknown; it steers how numbers,
	/// collections and fields are read.
	/// </summary>
	object ReadData(BinaryReader reader, List<Type> types, List<FieldInfo[]> fieldInfosList, Type returnType)
	{
		int type = (int)reader.Read7BitEncodedInt();

        if (type >= (int)TypeIndex.MaxType)
        {
            int typeIndex = type - (int)TypeIndex.MaxType;
            // Needs a parameterless constructor. Wire fields past the local list are read with no
            // type and discarded to keep the stream aligned; missing ones keep their defaults.
            object instance = Activator.CreateInstance(types[typeIndex]);

            int fieldNum = (int)reader.Read7BitEncodedInt();

            for (int i = 0; i < fieldNum; i++)
            {
                Type fieldType = null;
                FieldInfo fi = null;
                if (i < fieldInfosList[typeIndex].Length)
                {
                    fi = fieldInfosList[typeIndex][i];
                    fieldType = fi.FieldType;
                }

                object fieldData = ReadData(reader, types, fieldInfosList, fieldType);

                if (fi != null)
                {
                    fi.SetValue(instance, fieldData);
                }
            }

            return instance;
        }
        else
        {
            switch ((TypeIndex)type)
            {
                case TypeIndex.Null:
                    return null;

                case TypeIndex.Boolean:
                    return reader.ReadBoolean();

                // With no wanted type, integers become long; enums are read as int because
                // Convert.ChangeType cannot target an enum. Example: tag 21 with payload 5 gives
                // -5.
                case TypeIndex.IntegerPos:
                    return Convert.ChangeType( reader.Read7BitEncodedInt(), returnType == null ? typeof(long) : (returnType.IsEnum ? typeof(int) : returnType) );

                case TypeIndex.IntegerNeg:
                    return Convert.ChangeType( 0-reader.Read7BitEncodedInt(), returnType == null ? typeof(long) : (returnType.IsEnum ? typeof(int) : returnType) );

                case TypeIndex.Float:
                    return Convert.ChangeType( reader.ReadDouble(), returnType == null ? typeof(double) : returnType );

                case TypeIndex.String:
                    return reader.ReadString();

                case TypeIndex.Int8:
                    return (int)reader.ReadChar();

                case TypeIndex.Int16:
                    return reader.ReadInt16();

                case TypeIndex.Int32:
                    return reader.ReadInt32();

                case TypeIndex.Int64:
                    return reader.ReadInt64();

                case TypeIndex.Collection:
                    {
                        Type elementType = null;
                        int count = (int)reader.Read7BitEncodedInt();

                        // An empty non-array collection comes back as a new instance of the wanted
                        // type.
                        if (count == 0 && returnType != null && !returnType.IsArray)
                        {
                            return Activator.CreateInstance(returnType);
                        }

                        IList ilist;
                        // No wanted type gives an ArrayList; arrays are made at full size and
                        // filled by index, because they are fixed-size; other lists use Add and
                        // their generic element type.
                        if (returnType == null)
                        {
                            ilist = new ArrayList();
                        }
                        else if (returnType.IsArray)
                        {
                            elementType = returnType.GetElementType();
                            ilist = Array.CreateInstance(elementType, count);
                        }
                        else
                        {
                            ilist = Activator.CreateInstance(returnType) as IList;
                            Type icollection = returnType.GetInterface("ICollection`1");
                            if (icollection != null)
                                elementType = icollection.GetGenericArguments()[0];
                        }

                        for (int i = 0; i < count; i++)
                        {
                            object element = ReadData(reader, types, fieldInfosList, elementType);
                            if (ilist.IsFixedSize)
                                ilist[i] = element;
                            else
                                ilist.Add(element);
                        }

                        return ilist;
                    }

                case TypeIndex.Dictionary:
                    {
                        Type keyType = null;
                        Type valueType = null;
                        int count = (int)reader.Read7BitEncodedInt();

                        if (count == 0 && returnType != null)
                        {
                            return Activator.CreateInstance(returnType);
                        }

                        // No wanted type gives a Hashtable; a generic dictionary supplies the key
                        // and value types. A repeated key makes Add throw, which DecodePacket
                        // catches.
                        IDictionary dict;

                        if (returnType == null)
                        {
                            dict = new Hashtable();
                        }
                        else
                        {
                            dict = Activator.CreateInstance(returnType) as IDictionary;
                            Type idict = returnType.GetInterface("IDictionary`2");
                            if (idict != null)
                            {
                                Type[] genericArgs = idict.GetGenericArguments();
                                keyType = genericArgs[0];
                                valueType = genericArgs[1];
                            }
                        }

                        for (int i = 0; i < count; i++)
                        {
                            dict.Add(ReadData(reader, types, fieldInfosList, keyType), ReadData(reader, types, fieldInfosList, valueType));
                        }

                        return dict;
                    }

                // Float32, Float64, Char, Object and other unlisted tags land here.
                default:
                    throw new PacketException("Server sent invalid type!");
            }
        }

    }

	/// <summary>
	/// Null gets only its tag; custom objects write a field count and then the fields; collections
	/// and dictionaries write a count and then the elements or key-value pairs.
	/// </summary>
	void WriteData(BinaryWriter writer, List<string> typeNames, List<FieldInfo[]> fieldInfosList, object arg)
	{
		if(arg == null)
		{
			writer.Write7BitEncodedInt((int)TypeIndex.Null);
			return;
		}

		int type = GetTypeIndex(typeNames, fieldInfosList, arg.GetType());
		writer.Write7BitEncodedInt(type);

        if (type >= (int)TypeIndex.MaxType)
        {
            FieldInfo[] fieldInfos = fieldInfosList[type - (int)TypeIndex.MaxType];

            writer.Write7BitEncodedInt(fieldInfos.Length);

            foreach (FieldInfo fieldInfo in fieldInfos)
            {
                WriteData(writer, typeNames, fieldInfosList, fieldInfo.GetValue(arg));
            }
        }
        else
        {
            switch ((TypeIndex)type)
            {
                case TypeIndex.Collection:
                    {
                        ICollection collection = arg as ICollection;

                        writer.Write7BitEncodedInt(collection.Count);

                        foreach (object element in collection)
                        {
                            WriteData(writer, typeNames, fieldInfosList, element);
                        }
                    }
                    break;

                case TypeIndex.Dictionary:
                    {
                        IDictionary dict = arg as IDictionary;

                        writer.Write7BitEncodedInt(dict.Count);

                        foreach (DictionaryEntry entry in dict)
                        {
                            WriteData(writer, typeNames, fieldInfosList, entry.Key);
                            WriteData(writer, typeNames, fieldInfosList, entry.Value);
                        }
                    }
                    break;

                case TypeIndex.Object:
                    break;

                default:
                    // Enums are written as 4-byte ints, so they must unbox as int; other values
                    // use the Write overload for their exact type, so int 5 becomes tag 5 and then
                    // bytes 05 00 00 00.
                    if (arg.GetType().IsEnum)
                        writer.Write((int)arg);
                    else
                    {
                        MethodInfo w = writer.GetType().GetMethod("Write", new Type[] { arg.GetType() });
                        w.Invoke(writer, new object[] { arg });
                    }
                    break;
            }
        }
    }
}
