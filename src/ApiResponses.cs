/*
 * Serializable data holders with public fields and no logic: small status and message results,
 * text/value option pairs collected through wrapper classes with one list field each, server
 * entries with an enabled flag, and a player profile. Each field name is the key it is serialized
 * under, so renaming a field changes what it maps to.
 */
using System;

[Serializable]
public class ChackEmailApi_Response
{
    public string status;
    public string result;
    public string token;
}

[Serializable]
public class ApiMassage_Response
{
    public string status;
    public string msg;
}

[Serializable]
public class Country
{
    public string text;
    public string value;
}

[Serializable]
public class CountriesList
{
    public System.Collections.Generic.List<Country> countries;
}

[Serializable]
public class Gender
{
    public string text;
    public string value;
}

[Serializable]
public class GenderList
{
    public System.Collections.Generic.List<Gender> genderList;
}

[Serializable]
public class ServerListDetails
{
    public string serverName;
    public string serverIp;
    public bool isEnabled;
}

/// <summary>
/// Every field here is a string, so any numeric, date or yes/no value arrives as text and has to be
/// converted by whoever reads it.
/// </summary>
[Serializable]
public class PlayerDetail
{
    public string status;
    public string accesskey;
    public string avatar;
    public string fullname;
    public string id;
    public string wallet;
    public string tags;
    public string accessto;
    public string nft;
    public string date;
    public string nftstatus;
    public string eventstatus;
    public string lands;
    public string buildings;
    public string use_def_avatar;
    public string datediff;
    public string token_badge;
    public string nft_new;
    public string userclan;
    public string clanname;
    public string server;
    public string mtvt;
    public string gbex;
    public string jetpack;
}
