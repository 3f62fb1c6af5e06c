/*
 * Captures ball positions and rotations into a list, serializes them after a header and a
 * participant id, and parses such bytes back. saveCurrentGameState fills listOfBallPos with the
 * player ball first and then each active enemy ball, and ToBytes writes that list. ReadFromBytes
 * takes its ball count from the local listOfBallPos, so the local list must hold as many entries
 * as the sender's list did. Received states go into a reused list that each read clears.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;

[Serializable]
public class GameData
{
    public static bool isCanPlay;
    public static bool isMuliplayerStarted;
    public static bool isUserCallenged = false;
    private const int Header = 600673;
    // store the positions of the balls
    public string mParticipantIdX = string.Empty;
    public List<BallState> listOfBallPos = new List<BallState>();
    List<BallState> listOfRecivedPos = new List<BallState>();
    List<GameObject> activeKanchay = new List<GameObject>();

    /// <summary>
    /// Each ball adds 28 bytes: three position floats, then four rotation floats. Two balls
    /// therefore add 56 bytes after the id.
    /// </summary>
    public byte[] ToBytes()
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);
        writer.Write(Header);
        // The id length is stored as a single byte so that the reader knows how many chars to
        // take.
        writer.Write((byte)mParticipantIdX.Length);
        writer.Write(mParticipantIdX.ToCharArray());

        foreach (BallState ballState in listOfBallPos)
        {
            writer.Write(ballState.pos.x);
            writer.Write(ballState.pos.y);
            writer.Write(ballState.pos.z);
            writer.Write(ballState.rotation.x);
            writer.Write(ballState.rotation.y);
            writer.Write(ballState.rotation.z);
            writer.Write(ballState.rotation.w);
        }
        writer.Close();
        byte[] result = stream.ToArray();
        stream.Close();
        return result;
    }

    public List<BallState> ReadFromBytes(byte[] b)
    {
        BinaryReader reader = new BinaryReader(new MemoryStream(b));
        int header = reader.ReadInt32();
        // Bytes that do not start with the expected header are rejected before any other field is
        // read.
        if (header != Header)
        {
            throw new UnsupportedMatchFormatException("Board data header " + header + " not recognized.");
        }

        int len = reader.ReadByte();
        mParticipantIdX = new string(reader.ReadChars(len));

        int listCount = listOfBallPos.Count;

        listOfRecivedPos.Clear();
        for (var i = 0; i < listCount; ++i)
        {
            float xPos = reader.ReadSingle();
            float yPos = reader.ReadSingle();
            float zPos = reader.ReadSingle();
            float x = reader.ReadSingle();
            float y = reader.ReadSingle();
            float z = reader.ReadSingle();
            float w = reader.ReadSingle();
            BallState ballState = new BallState();
            ballState.pos = new Vector3(xPos, yPos, zPos);
            ballState.rotation = new Quaternion(x, y, z, w);
            listOfRecivedPos.Add(ballState);
        }

        // Every call returns the same list instance, so a list the caller holds changes on the
        // next read.
        return listOfRecivedPos;
    }

    public void saveCurrentGameState(GameObject playerkancha, List<GameObject> enemykanchay)
    {
        listOfBallPos.Clear();
        BallState playerBallState = new BallState();
        playerBallState.pos = playerkancha.transform.position;
        Debug.Log("Player Ball Pos: " + playerBallState.pos);
        listOfBallPos.Add(playerBallState);

        List<GameObject> activeKanchayGameObj = returnActiveBalls(enemykanchay);

        foreach (GameObject kancha in activeKanchayGameObj)
        {
            BallState ballState = new BallState();
            ballState.pos = kancha.transform.position;
            ballState.rotation = kancha.transform.rotation;
            listOfBallPos.Add(ballState);
        }
        // This clears the shared activeKanchay field that returnActiveBalls appends to, so the
        // next save starts from an empty list.
        activeKanchayGameObj.Clear();
    }

    List<GameObject> returnActiveBalls(List<GameObject> kanchay)
    {
        foreach (GameObject kanch in kanchay)
        {
            if (kanch.activeInHierarchy)
            {
                activeKanchay.Add(kanch);
            }
        }
        return activeKanchay;
    }

}

[Serializable]
public class UnsupportedMatchFormatException : Exception
{
    public UnsupportedMatchFormatException(string message) : base(message)
    {
    }
}
