/*
 * Fetches values from Firebase Remote Config, activates them once a fetch succeeds, and reads
 * single keys with a caller-supplied fallback. FetchDataAsync starts the fetch and chains
 * FetchComplete onto the returned task, which logs the outcome and activates the fetched values
 * only when the last fetch status is Success. Awake stores the static instance, so other scripts
 * reach the getters through it once this object is awake.
 */
using Firebase.RemoteConfig;
using System;
using System.Threading.Tasks;
using UnityEngine;

public class RemoteConfig : MonoBehaviour
{
    public static RemoteConfig instance;

    void Awake()
    {
        instance = this;
    }

   void Start()
    {        

       
    }
    public Task FetchDataAsync()
    {        

        print("Fetching data...");        
        // A zero cache expiration asks the service for fresh values on every call instead of
        // reusing an earlier fetch.
        System.Threading.Tasks.Task fetchTask =
            FirebaseRemoteConfig.FetchAsync(
                TimeSpan.Zero);
        return fetchTask.ContinueWith(FetchComplete);
    }

    void FetchComplete(Task fetchTask)
    {        

        // Cancellation and fault are tested before IsCompleted because a canceled or faulted task
        // also reports itself as completed.
        if (fetchTask.IsCanceled)
        {            

            print("Fetch canceled.");            
        }
        else if (fetchTask.IsFaulted)
        {            

            print("Fetch encountered an error.");            
        }
        else if (fetchTask.IsCompleted)
        {            

            print("Fetch completed successfully!");            

            var info = FirebaseRemoteConfig.Info;

            switch (info.LastFetchStatus)
            {
                case LastFetchStatus.Success:
                    // Fetched values stay inactive until this call; before it, GetValue keeps
                    // returning the previously active values.
                    FirebaseRemoteConfig.ActivateFetched();                

                    print(String.Format("Remote data loaded and ready (last fetch time {0}).",
                                   info.FetchTime));                
                    break;

                case LastFetchStatus.Failure:
                    switch (info.LastFetchFailureReason)
                    {
                        case FetchFailureReason.Error:
                            print("Fetch failed for unknown reason");                        
                            break;
                        case FetchFailureReason.Throttled:
                            print("Fetch throttled until " + info.ThrottledEndTime);                        
                            break;
                    }
                    break;
                case LastFetchStatus.Pending:
                    print("Latest Fetch call still pending.");                
                    break;
            }
        }

    }

    /// <summary>
    /// Each getter returns its fallback argument unchanged when reading or converting the value
    /// throws, so a value that cannot convert ends with the caller's default.
    /// </summary>
    public int getInt(string key, int n)
    {
        try
        {
            n = (int)FirebaseRemoteConfig.GetValue(key).LongValue;
        }catch(Exception e)
        {

        }

        return n;
        
    }
    public bool getBool(string key, bool n = false)
    {
        try
        {
            n = FirebaseRemoteConfig.GetValue(key).BooleanValue;
        }
        catch (Exception e)
        {

        }

        return n;

    }
    public float getFloat(string key, float n)
    {
        try
        {
            // The double is narrowed to float, so the returned value can lose precision.
            n = (float)FirebaseRemoteConfig.GetValue(key).DoubleValue;
        }
        catch (Exception e)
        {

        }

        return n;

    }

    public string getString(string key, string n)
    {
        try
        {
            n = FirebaseRemoteConfig.GetValue(key).StringValue;
        }
        catch (Exception e)
        {

        }

        return n;

    }
}
