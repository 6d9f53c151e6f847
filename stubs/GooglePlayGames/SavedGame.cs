// Stand-in for Google Play Games (sign-in and game services): saved games. The bytes are kept in a file beside
// the player prefs file (`<prefs file>.save`, prefs file from env PLAYER_PREFS, default playerprefs.txt);
// callbacks run on the frame loop.
using System;
using System.IO;

namespace GooglePlayGames.BasicApi
{
	public enum DataSource
	{
		ReadCacheOrNetwork,
		ReadNetworkOnly
	}
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum ConflictResolutionStrategy
	{
		UseLongestPlaytime,
		UseOriginal,
		UseUnmerged
	}

	public enum SavedGameRequestStatus
	{
		Success = 1,
		TimeoutError = -1,
		InternalError = -2,
		AuthenticationError = -3,
		BadInputError = -4
	}

	public interface ISavedGameMetadata
	{
		string Filename { get; }
		TimeSpan TotalTimePlayed { get; }
	}

	public struct SavedGameMetadataUpdate
	{
		TimeSpan? playedTime;

		public TimeSpan? UpdatedPlayedTime { get { return playedTime; } }

		public struct Builder
		{
			TimeSpan? playedTime;

			public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime)
			{
				playedTime = newPlayedTime;
				return this;
			}

			public SavedGameMetadataUpdate Build()
			{
				SavedGameMetadataUpdate update = new SavedGameMetadataUpdate();
				update.playedTime = playedTime;
				return update;
			}
		}
	}

	public interface ISavedGameClient
	{
		void OpenWithAutomaticConflictResolution(string filename, GooglePlayGames.BasicApi.DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
	}

	internal class FileSavedGameClient : ISavedGameClient
	{
		class Metadata : ISavedGameMetadata
		{
			public string Filename { get; set; }
			public TimeSpan TotalTimePlayed { get; set; }
		}

		// The file beside the player prefs that holds the saved game's bytes.
		public static string FilePath
		{
			get
			{
				return UnityEngine.PlayerPrefs.FilePath + ".save";
			}
		}

		/// <summary>
		/// Played time is kept only in this object, so unlike the service's stored metadata it
		/// starts at zero again in each run.
		/// </summary>
		TimeSpan playedTime;

		/// <summary>
		/// Unlike the plugin, which opens a separate saved game for each name, every non-empty
		/// filename here maps to the one file at FilePath, and source and resolutionStrategy are
		/// ignored.
		/// </summary>
		public void OpenWithAutomaticConflictResolution(string filename, GooglePlayGames.BasicApi.DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			Metadata metadata = new Metadata { Filename = filename, TotalTimePlayed = playedTime };
			SavedGameRequestStatus status = string.IsNullOrEmpty(filename) ? SavedGameRequestStatus.BadInputError : SavedGameRequestStatus.Success;
			UnityEngine.Engine.Post(() => callback(status, status == SavedGameRequestStatus.Success ? metadata : null));
		}

		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
		{
			SavedGameRequestStatus status = SavedGameRequestStatus.Success;
			byte[] data = new byte[0];
			if (metadata == null)
				status = SavedGameRequestStatus.BadInputError;
			else
			{
				try
				{
					if (File.Exists(FilePath))
						data = File.ReadAllBytes(FilePath);
				}
				catch (Exception e)
				{
					UnityEngine.Debug.LogWarning("Saved game not read: " + e.Message);
					status = SavedGameRequestStatus.InternalError;
				}
			}
			UnityEngine.Engine.Post(() => completedCallback(status, data));
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			SavedGameRequestStatus status = SavedGameRequestStatus.Success;
			if (metadata == null || updatedBinaryData == null)
				status = SavedGameRequestStatus.BadInputError;
			else
			{
				try
				{
					File.WriteAllBytes(FilePath, updatedBinaryData);
					if (updateForMetadata.UpdatedPlayedTime.HasValue)
						playedTime = updateForMetadata.UpdatedPlayedTime.Value;
				}
				catch (Exception e)
				{
					UnityEngine.Debug.LogWarning("Saved game not written: " + e.Message);
					status = SavedGameRequestStatus.InternalError;
				}
			}
			Metadata written = new Metadata { Filename = metadata != null ? metadata.Filename : null, TotalTimePlayed = playedTime };
			UnityEngine.Engine.Post(() => callback(status, written));
		}
	}
}
