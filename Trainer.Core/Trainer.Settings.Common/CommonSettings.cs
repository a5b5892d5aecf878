/*
 * Holds process-wide settings as static, writable properties, so every reader shares whatever
 * value was last assigned; unassigned references stay null.
 */
using System;
using DataAccess.MongoDb.Connection;

namespace Trainer.Settings.Common
{
    public static class CommonSettings
    {
        /// <summary>
        /// Unsigned, so it cannot go negative; it is 0 until assigned.
        /// </summary>
        public static UInt32 MessagesStorageDepthInSeconds { get; set; }
        public static Boolean MessagesStorageIsDisabled { get; set; } = false;
        public static Boolean UseLocalFileDbForMessages { get; set; } = false;
        public static MongoDBConnectionDetails MessagesDbConnection { get; set; }
        public static String ProjectDirectory { get; set; }
        public static String Username { get; set; }
        public static String Password { get; set; }
        public static String UserActionsPath { get; set; }
    }
}
