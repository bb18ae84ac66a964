/*
 * Defines the command-line verbs for the CommandLine library. Each class is one verb, and its
 * properties are the options that verb accepts. Yes/no choices are strings that default to "N",
 * not bools, so what counts as yes depends on how the caller reads the text.
 */
using CommandLine;

namespace V1Installer.Models
{
    /// <summary>
    /// The list verb takes no options.
    /// </summary>
    [Verb("list", HelpText = "List the available departments and roles.")]
    public class ListOptions
    {
    }

    [Verb("install", HelpText = "Register the license and install the newest version.")]
    public class InstallOptions
    {
        [Option('l', "license", HelpText = "License key.")]
        public string License { get; set; }

        [Option('d', "department", HelpText = "Department, one of those that list shows.")]
        public string Department { get; set; }

        [Option('r', "role", HelpText = "Role, one of those that list shows.")]
        public string Role { get; set; }

        [Option('e', "email", HelpText = "Email address.")]
        public string Email { get; set; }

        /// <summary>
        /// This is a plain string, so anything other than what the caller treats as Y falls back to
        /// the current user.
        /// </summary>
        [Option('a', "allusers", Default = "N", HelpText = "Y to install for all users, N for the current user.")]
        public string AllUsers { get; set; }

        [Option('p', "persistregisteronly", Default = "N", HelpText = "Y to register without installing.")]
        public string PersistRegisterOnly { get; set; }
    }

    [Verb("uninstall", HelpText = "Remove the installation and the registration.")]
    public class UninstallOptions
    {
        /// <summary>
        /// -d means deleteafteruninstall here but department on install; the library scopes short
        /// names to each verb, so they do not clash.
        /// </summary>
        [Option('d', "deleteafteruninstall", Default = "N", HelpText = "Y to delete this program afterwards.")]
        public string DeleteAfterUninstall { get; set; }
    }

    [Verb("update", HelpText = "Install the newest version over a registered installation.")]
    public class UpdateOptions
    {
    }

    [Verb("run", HelpText = "Open the installer window.")]
    public class RunOptions
    {
        /// <summary>
        /// This takes the same -d letter and default as uninstall, so the window can pass the
        /// choice on to an uninstall started from it.
        /// </summary>
        [Option('d', "deleteafteruninstall", Default = "N", HelpText = "Y to delete this program after an uninstall.")]
        public string DeleteAfterUninstall { get; set; }
    }
}
