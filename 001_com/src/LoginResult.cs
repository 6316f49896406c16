/// <summary>
/// Outcome handed to login callbacks: a Code plus, for results built by Online, the clide and cinta
/// strings. The other outcomes are shared static instances with null strings, so their public
/// fields must not be changed.
/// </summary>
public class LoginResult {
    public enum Code {
        Unknown,
        Online,
        ShowDevLogin,
        NoConnection,
        OfflineMode,
        Mock
    }

    public Code code;
    public string clide;
    public string cinta;

    public LoginResult(Code code, string clide = null, string cinta = null) {
        this.code = code;
        this.clide = clide;
        this.cinta = cinta;
    }

    public static LoginResult Online(string clide, string cinta) {
        return new LoginResult(Code.Online, clide, cinta);
    }

    public static LoginResult NoConnection = new LoginResult(Code.NoConnection);
    public static LoginResult Mock = new LoginResult(Code.Mock);
    public static LoginResult OfflineMode = new LoginResult(Code.OfflineMode);
    public static LoginResult ShowDevLogin = new LoginResult(Code.ShowDevLogin);
}
