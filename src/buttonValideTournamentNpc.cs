/*
 * Clicking starts the tournament view's tournament, passing true.
 */
using UnityEngine;

public class buttonValideTournamentNpc : MonoBehaviour
{
    public TournamentView tournamentView;

    void OnMouseUpAsButton()
    {
        tournamentView.StartTournament(true);
    }
}
