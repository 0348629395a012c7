#define DEPRECATED_SITUATION1
using UnityEngine;
using System;


public class ApiEndPoint {

    /// <summary>
    /// Serverype
    /// </summary>
    public enum Server{
        Localhost,
        Develop,
        DevelopNext,
        Debug,
        Planning,
        Staging,
        Production,
        SandBox
    }

    /// <summary>
    /// Env
    /// </summary>
    public enum Env {
        Tst,
        Dev,
    }

    public static Server server = Server.Production;

    /// <summary>
    /// Host and port of the Localhost entry: this machine; a host or test may choose the port.
    /// </summary>
    public static string localhost = "127.0.0.1:5000";
    public static Env    env    = Env.Dev;

    /// <summary>
    /// CloudFront can be connected in an emergency in this flag.
    /// </summary>
    private static bool isCloudFrontAvailable = true;

    public static bool IsProduction
    {
        get
        {
            return server == Server.Production;
        }
    }

    public static bool IsCloudFrontAvailable
    {
        get
        {
            // Japanese locale can not connect the CloudFront
            if(DeviceConfig.LocaleIdentifier.Split('@')[0] == "ja_JP")
                return false;

            return isCloudFrontAvailable;
        }
        set
        {
            isCloudFrontAvailable = value;
        }
    }

    public static string BaseUrl
    {
        get
        {
            return "http://" + GetApiPath(server, env);
        }
    }

    public static string BaseUrlSSL
    {
        get
        {
#if DEPRECATED_SITUATION1
            if (server == Server.Localhost ||
                server == Server.Develop   ||
                server == Server.DevelopNext ||
                server == Server.Debug     ||
                server == Server.Planning  ||
                server == Server.SandBox   ||
                server == Server.Staging   ||
                server == Server.Production)
                return BaseUrl;
#endif
            return "https://" + GetApiPath(server, env);
            
        }
    }

    public static string MasterDbUrl
    {
        get
        {
            if (server == Server.Localhost)
            {
                return BaseUrl + "test/clientdb?id={0}";
            }
            return StaticPath + "md/client.db?id={0}";
        }
    }

    public static string MasterDbName
    {
        get
        {
            switch (server)
            {
                case Server.Staging:
				case Server.Production:
                    return "masterdb";
                default:
                    return env + "_" + "masterdb";
            }
        }
    }

    // Static content URL
    public static string StaticPath
    {
        get
        {
            string fqdn = "http://" + GetFQDN(server, env, true);
            switch(server)
            {
                case Server.Develop:
                    return fqdn + "/static/develop/";
                case Server.DevelopNext:
                    return fqdn + "/static/develop-next/";
                case Server.Debug:
                    return fqdn + "/static/debug/";
                case Server.Planning:
                    return fqdn + "/static/develop-planning/";
                case Server.Staging:
                    return fqdn + "/static/main/";
                case Server.Production:
                    if (Model.Instance.IsReview)
                    {
                        return fqdn + "/static/review/";
                    }
                    return fqdn + "/static/main/";
                case Server.SandBox:
                    return fqdn + "/static/sandbox/";
                default:
                    return "http://" + localhost + "/";
            }
        }
    }

    public static string BundlePath
    {
        get
        {
            return StaticPath + "ab/";
        }
    }

    public static string MoviePath
    {
        get
        {
            return StaticPath + "movie/";
        }
    }

    private static string GetApiPath(Server currentServer, Env currentEnv)
    {
        string fqdn = GetFQDN(server, env, false);
        switch (server)
        {
            case Server.Develop:
                return fqdn + "/develop/";
            case Server.DevelopNext:
                return fqdn + "/develop-next/";
            case Server.Debug:
                return fqdn + "/debug/";
            case Server.Planning:
                return fqdn + "/develop-planning/";
            case Server.Staging:
            case Server.Production:
                return fqdn + "/";
            case Server.SandBox:
                return fqdn + "/sandbox/";
            default:
                return localhost + "/";
        }
    }

    private static string GetFQDN(Server currentServer, Env currentEnv, bool isStatic)
    {
        switch(currentServer)
        {
            case Server.Develop:
            case Server.DevelopNext:
            case Server.Debug:
            case Server.Planning:
            case Server.SandBox:
                if (currentEnv == Env.Tst)
                {
                    return "tst.api.example";
                }
                else
                {
                    if (isStatic)
                    {
                        return "cdn-dev.api.example";
                    }
                    else if (IsCloudFrontAvailable)
                    {
                        return "edge-dev.api.example";
                    }
                    else
                    {
                        return "dev.api.example";
                    }
                }
            case Server.Staging:
                return "stg.api.example";
            case Server.Production:
                if (!AppConfig.IsReleaseBuild)
                {
                    throw new System.ArgumentException("ダメゼッタイ");
                }
                else
                {
                    if (isStatic)
                    {
                        return "cdn.api.example";
                    }
                    else if (IsCloudFrontAvailable)
                    {
                        return "edge.api.example";
                    }
                    else
                    {
                        return "prod.api.example";
                    }
                }
            default:
                return "127.0.0.1";
        }
    }
}
