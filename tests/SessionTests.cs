/*
 * Checks how TestData.Session opens sessions. Without a name it runs as the root user record; with
 * a name it runs as that user; a name the store lacks is refused when the session is created. It
 * also checks that disposal makes the session, and objects fetched through it, unusable.
 * Undisposed sessions must be finalised without failing.
 */
using System;
using System.Runtime.CompilerServices;
using Tridion.ContentManager;
using Tridion.ContentManager.Security;
using Xunit;

namespace Tests
{
    public class SessionTests
    {
        [Fact]
        public void SessionsOpenAsTheOsUserOrAsANamedUser()
        {
            using (Session session = TestData.Session())
            {
                User user = session.User;
                Assert.Equal("tcm:0-11-65552", user.Id.ToString());
                Assert.Equal("root", user.Title);
                Assert.Equal("Administrator", user.Description);
                Assert.True(user.IsEnabled);
                Assert.Equal(1, user.Privileges);
                Assert.Equal(1033, user.LanguageId);
                Assert.False(user.IsPredefined);
            }
            using (Session session = TestData.Session("DOMAIN\\editor"))
            {
                Assert.Equal("tcm:0-12-65552", session.User.Id.ToString());
                Assert.Equal("DOMAIN\\editor", session.User.Title);
            }
        }

        [Fact]
        public void UserTheStoreDoesNotHoldIsDenied()
        {
            Assert.Throws<AccessDeniedException>(() => TestData.Session("DOMAIN\\nobody"));
        }

        [Fact]
        public void DisposedSessionRefusesWorkAndFinalizersRunQuietly()
        {
            Session session = TestData.Session();
            IdentifiableObject item = session.GetObject("tcm:1-100");
            // Once the session is disposed, objects it already returned throw
            // ObjectDisposedException.
            session.Dispose();
            Assert.Throws<ObjectDisposedException>(() => item.Title);
            Assert.Throws<ObjectDisposedException>(() => session.GetList(typeof(User), null));

            // Sessions left to the finalizer (one in use, one refused) must not bring the process down.
            AbandonSessions();
            // Collecting and waiting for pending finalizers lets the abandoned sessions be
            // finalised during this test, so a failing finalizer shows up here.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// NoInlining keeps the abandoned sessions in this method's own frame, so nothing on the
        /// caller's stack keeps them reachable during GC.Collect.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AbandonSessions()
        {
            Assert.Equal("Core Article", TestData.Session().GetObject("tcm:1-100").Title);
            // The constructor throws, but the partly built object is still left to the finalizer.
            Assert.Throws<AccessDeniedException>(() => TestData.Session("nobody"));
        }
    }
}
