using UnityEngine;
using System.Security.Cryptography;
using System.Text;

public class Util
{
	/// <summary>
	/// Returns 1 if targetDir is on the positive side of up relative to fwd, -1 if on the negative
	/// side, and 0 if collinear.
	/// </summary>
	public static float AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up)
	{
		Vector3 perp = Vector3.Cross(fwd, targetDir);
		float dir = Vector3.Dot(perp, up);
		
		if (dir > 0.0)
			return 1.0f;
		else if (dir < 0.0)
			return -1.0f ;
		else 
			return 0.0f;
	}

    public static float Angle(Vector3 fwd, Vector3 targetDir, Vector3 up)
    {
        float dir = AngleDir(fwd, targetDir, up);
        float angle = Vector3.Angle(fwd, targetDir);

        // Maps the unsigned angle to a range of 0 to 360. Angles with dir 0 or below become 360
        // minus the angle, so a collinear 0 returns 360.
        if (dir <= 0)
            return 360.0f - angle;
        else
            return angle;
    }

	/// <summary>
	/// Returns a point on a horizontal circle. An angle of 0 lies along +z and 90 along +x.
	/// </summary>
	public static Vector3 Circle(Vector3 center, float ang, float radius)
	{
	        Vector3 pos;
	        pos.x = center.x + radius * Mathf.Sin(ang * Mathf.Deg2Rad);
	        pos.y = center.y;
	        pos.z = center.z + radius * Mathf.Cos(ang * Mathf.Deg2Rad);
	        return pos;
	}

    public static string GetHash(byte[] input)
    {
        MD5 md5Hash = MD5.Create();

        // Convert the input string to a byte array and compute the hash.
        byte[] data = md5Hash.ComputeHash(input);

        // Create a new Stringbuilder to collect the bytes
        // and create a string.
        StringBuilder sBuilder = new StringBuilder();

        // Loop through each byte of the hashed data 
        // and format each one as a hexadecimal string.
        for (int i = 0; i < data.Length; i++)
        {
            // Writes lowercase hex, two characters per byte, so an MD5 hash gives 32 characters.
            sBuilder.Append(data[i].ToString("x2"));
        }

        // Return the hexadecimal string.
        return sBuilder.ToString();
    }


	/// <summary>
	/// Left-pads with spaces to digit characters. "7" with digit 3 becomes "  7". Longer strings
	/// are returned unchanged.
	/// </summary>
	public static string PaddingSpace(string str, int digit)
	{
		if(str.Length > digit) return str;
		for(int i=0 ; i< digit-str.Length ; str = " "+str, i++){}

		return str;
	}
}
