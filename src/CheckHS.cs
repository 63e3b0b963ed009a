using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// The licence check: the stored userid must be one that the licence server issued for this
/// machine's hardware address.
/// </summary>
public class CheckHS
{
	public static bool DoCheckHS()
	{
		return DHS.GetMac(PlayerPrefs.GetString("userid", string.Empty), SetupHS.SetUpTheHS(), PlayerPrefs.GetString("iWoz", string.Empty)) == 1;
	}
}

/// <summary>
/// This machine's hardware address, dash-separated ("00-1A-2B-3C-4D-5E").
/// </summary>
public class SetupHS
{
	public static string SetUpTheHS()
	{
		NetworkInterface nic = NetworkInterface.GetAllNetworkInterfaces()
			.Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.GetPhysicalAddress().GetAddressBytes().Length == 6)
			.OrderBy(n => n.Name).FirstOrDefault();
		byte[] address = nic != null ? nic.GetPhysicalAddress().GetAddressBytes() : new byte[6];
		return BitConverter.ToString(address);
	}
}

/// <summary>
/// Tells whether a userid was issued for a hardware address: an issued userid is the licence
/// server's signature (base64) over the dash-less address. Only the server holds the signing key;
/// this holds its public half.
/// </summary>
public class DHS
{
	private static readonly string issuerKey = "MFkwEwYHKoZIzj0CAQYIKoZIzj0DAQcDQgAETkcdPGsZNgB7OgVRKxLkylMQYEWJVrWu8ffKVD+SR7uNMKsDiYLnJ7BwIuF74FVb1GNh21+6bH+4C7MJVdcYLw==";

	public static int GetMac(string userid, string mac, string serial)
	{
		try
		{
			using (ECDsa issuer = ECDsa.Create())
			{
				issuer.ImportSubjectPublicKeyInfo(Convert.FromBase64String(issuerKey), out _);
				byte[] signed = Encoding.UTF8.GetBytes(mac.Replace("-", string.Empty));
				return issuer.VerifyData(signed, Convert.FromBase64String(userid), HashAlgorithmName.SHA256) ? 1 : 0;
			}
		}
		catch (FormatException)
		{
			return 0;
		}
		catch (CryptographicException)
		{
			return 0;
		}
	}
}
