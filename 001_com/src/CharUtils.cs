/// <summary>
/// The characters a player's name may hold: letters and digits, and a space after a character
/// that is no space. An input field drops a character returned as '\0'.
/// </summary>
public static class CharUtils
{
    public static char ValidateNameInput(string text, int charIndex, char addedChar)
    {
        if (char.IsLetterOrDigit(addedChar))
        {
            return addedChar;
        }
        if (addedChar == ' ' && charIndex > 0 && text[charIndex - 1] != ' ')
        {
            return addedChar;
        }
        return '\0';
    }
}
