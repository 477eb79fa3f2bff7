namespace Library
{
    /// <summary>
    /// The storage a replaced file comes from, with the login for it; it downloads nothing.
    /// </summary>
    public class ftp
    {
        private string storage, user, password;

        public ftp(string Storage, string User, string Password)
        {
            storage = Storage;
            user = User;
            password = Password;
        }
    }
}
