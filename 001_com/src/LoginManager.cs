/*
 * Drives login: it picks a path from the start mode, builds a LoginConfig and hands it to the
 * connection provider, and it keeps a list of quick logins stored as JSON in the app's persistent
 * data folder. Environment data and the start mode come from a delegated IEnvLogins, which this
 * class also exposes by forwarding. Quick logins are loaded and sorted newest first at
 * construction, and every change to them is written back at once through Save.
 */
using System;
using System.Collections;
using System.IO;
using System.Net.Sockets;
using com.torvinex.rpc;
using com.torvinex.rpc.userservice;
using JsonFx.Json;
using UnityEngine;

public class LoginManager : IEnvLogins {
    public QuickLogin[] QuickLogins = new QuickLogin[0];
    /// <summary>
    /// File holding the serialized quick logins; read in the constructor and rewritten by Save.
    /// </summary>
    private string QuickLoginInfos = Application.persistentDataPath + "/l.info";
    private const int MAX_LOGINS = 100;

    private IConnectionProvider ConnectionProvider;
    private IEnvLogins EnvLoginDelegate;
    private Authenticator _authenticator;

    public LoginManager(IConnectionProvider connectionProvider, IEnvLogins envLogins, UserService userService) {
        ConnectionProvider = connectionProvider;
        EnvLoginDelegate = envLogins;
        _authenticator = new Authenticator(userService);
        // The cinta provider starts enabled and the username provider disabled; only UsernameLogin
        // turns the username provider on.
        _authenticator.CintaProvider.Enabled = true;
        _authenticator.UsernameProvider.Enabled = false;

        if (File.Exists(QuickLoginInfos)) {
            // A missing file leaves the empty array; a loaded list is sorted most recent first.
            QuickLogins = JsonReader.Deserialize<QuickLogin[]>(File.ReadAllText(QuickLoginInfos));
            SortByLastUsed();
        }
    }

    public Authenticator Authenticator {
        get { return _authenticator; }
    }

    public void Save() {
        // Removes entries from the end until at most MAX_LOGINS remain, so after a sort, as in
        // AddLogin, the oldest are dropped. With 102 entries, indexes 101 and 100 are removed.
        for (int i = QuickLogins.Length - 1; i >= MAX_LOGINS; i--) {
            if (QuickLogins.Length > MAX_LOGINS) {
                ArrayUtils.RemoveIndexFromArray(ref QuickLogins, i);
            }
        }
        File.WriteAllText(QuickLoginInfos, JsonWriter.Serialize(QuickLogins));
    }

    private void SortByLastUsed() {
        // Descending by lastUsed: newest first.
        Array.Sort(QuickLogins, (login1, login2) => login2.lastUsed.CompareTo(login1.lastUsed));
    }

    public void AddLogin(QuickLogin login) {
        // Matching uses QuickLogin.Equals, so an equal stored entry is refreshed instead of a
        // duplicate being added.
        QuickLogin registered = ArrayUtils.Find(QuickLogins,
                                                         quickLogin => quickLogin.Equals(login));
        if (registered == null) {
            registered = login;
            ArrayUtils.AddToArray(ref QuickLogins, registered);
        }

        // The timestamp goes on the stored entry, and the list is re-sorted before Save so
        // trimming drops the oldest.
        registered.lastUsed = DateTime.Now;
        SortByLastUsed();
        Save();
    }

    public void DeleteLogin(QuickLogin login) {
        ArrayUtils.RemoveFromArray(ref QuickLogins, login);
        Save();
    }

    public void DeleteAllLogins() {
        QuickLogins = new QuickLogin[0];
        Save();
    }

    public void Login(Action<LoginResult> loginCallBack) {
        // Offline and Mock start modes both reply with LoginResult.OfflineMode; any mode not
        // listed goes to AutoLogin.
        switch (this.StartMode) {
            case LoginStartMode.DevLogin:
                loginCallBack(LoginResult.ShowDevLogin);
                break;
            case LoginStartMode.Offline:
                OfflineMode(loginCallBack);
                break;
            case LoginStartMode.Mock:
                OfflineMode(loginCallBack);
                break;
            default:
                AutoLogin(loginCallBack);
                break;
        }
    }

    public void OfflineMode(Action<LoginResult> loginCallBack) {
        loginCallBack(LoginResult.OfflineMode);
    }

    public void Mock(Action<LoginResult> loginCallBack) {
        loginCallBack(LoginResult.Mock);
    }

    public void AutoLogin(Action<LoginResult> loginCallBack) {
        // Switches the start mode to Online and turns off username login before connecting.
        StartMode = LoginStartMode.Online;
        _authenticator.UsernameProvider.Enabled = false;
        // config is the object DefaultLogin returns, changed in place below without Copy().
        LoginConfig config = EnvLoginDelegate.DefaultLogin;

        // A saved quick login is used only when the cinta provider is enabled and holds a
        // non-empty cinta equal to that login's cinta; otherwise the default settings are sent
        // unchanged.
        if (_authenticator.CintaProvider != null && _authenticator.CintaProvider.Enabled && !String.IsNullOrEmpty(_authenticator.CintaProvider.Cinta)) {
            QuickLogin login = ArrayUtils.Find(QuickLogins, l => l.cinta == _authenticator.CintaProvider.Cinta);

            if (login != null) {
                config.environment = login.environment;
                config.loginBy = LoginBy.UNKNOWN;

                // Host, port and SSL come from the login's environment entry; the dictionary
                // indexer throws KeyNotFoundException if that environment is not listed. A custom
                // login then overrides all three.
                LoginConfig quickLoginConfig = EnvironmentLogins[config.environment];
                config.host = quickLoginConfig.host;
                config.port = quickLoginConfig.port;
                config.useSsl = quickLoginConfig.useSsl;

                if (login.isCustom) {
                    config.host = login.customLogin.host;
                    config.port = login.customLogin.port;
                    config.useSsl = login.customLogin.useSsl;
                }
            }
        }

        // Only a SocketException thrown synchronously by Connect becomes NoConnection; results
        // delivered later go straight to the callback.
        try {
            ConnectionProvider.Connect(config, loginCallBack);
        } catch (SocketException) {
            loginCallBack(LoginResult.NoConnection);
        }
    }

    public void NewInstall(Action<LoginResult> loginCallBack) {
        // With both cleared, AutoLogin finds no matching quick login and connects with the default
        // settings.
        _authenticator.CintaProvider.Cinta = null;
        _authenticator.UsernameProvider.Username = null;

        AutoLogin(loginCallBack);
    }

    public void UsernameLogin(QuickLogin login, Action<LoginResult> loginCallBack) {
        // Primes the authenticator with the saved login's cinta and username, enabling username
        // login, before connecting.
        _authenticator.CintaProvider.Cinta = login.cinta;

        _authenticator.UsernameProvider.Enabled = true;
        _authenticator.UsernameProvider.Username = login.username;

        // Marks the login as just used and saves before the connection attempt.
        login.lastUsed = DateTime.Now;
        Save();

        // A fresh config is built here, unlike AutoLogin, so the object from DefaultLogin is not
        // changed.
        LoginConfig config = new LoginConfig();

        config.environment = login.environment;
        config.loginBy = LoginBy.UNKNOWN;

        var quickLoginConfig = EnvironmentLogins[login.environment];
        config.host = quickLoginConfig.host;
        config.port = quickLoginConfig.port;
        config.useSsl = quickLoginConfig.useSsl;

        if (login.isCustom) {
            config.host = login.customLogin.host;
            config.port = login.customLogin.port;
            config.useSsl = login.customLogin.useSsl;
        }
        ConnectionProvider.Connect(config, (result) => {
                                      // If the server returns a different cinta, it replaces the
                                      // stored one and is saved before the caller sees the result.
                                      if (login.cinta != result.cinta) {
                                          login.cinta = result.cinta;
                                          Save();
                                      }

                                      loginCallBack(result);
                                  });
    }

    /// <summary>
    /// Returns the authenticator's enumerator without running it; the caller must drive it, for
    /// example as a Unity coroutine.
    /// </summary>
    public IEnumerator Authenticate(LoginBy loginBy, Action<AuthResult> authResult) {
        return _authenticator.Login(loginBy, authResult);
    }

    /// <summary>
    /// These three members implement IEnvLogins by forwarding to the delegate, so setting StartMode
    /// here changes it there.
    /// </summary>
    public LoginStartMode StartMode {
        get { return EnvLoginDelegate.StartMode; }
        set { EnvLoginDelegate.StartMode = value; }
    }
    public LoginConfig DefaultLogin {
        get { return EnvLoginDelegate.DefaultLogin; }
    }

    public System.Collections.Generic.Dictionary<string,LoginConfig> EnvironmentLogins {
        get { return EnvLoginDelegate.EnvironmentLogins; }
    }

    /// <summary>
    /// Afterwards no saved login carries a cinta, so AutoLogin's cinta lookup matches none until
    /// new cintas are stored.
    /// </summary>
    public void ResetQuickLoginCintas() {
        foreach (QuickLogin login in this.QuickLogins) {
            login.cinta = null;
        }
        this.Save();
    }

    /// <summary>
    /// Cancels any authentication in progress.
    /// </summary>
    public void TearDown() {
        _authenticator.Cancel();
    }
}
